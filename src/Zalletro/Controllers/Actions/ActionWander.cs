/*
 * Walks the character toward the entry of the building held in memory, using waypoints from the
 * pathfinder. OnStartAction has the pathfinder pave a way there. ExecuteUpdate then takes the
 * points one by one and moves to each, and turns the action off when none remain. CheckSignboard
 * halts the walk to look at a signboard and resumes it after five seconds.
 */
using UnityEngine;

using Zalletro.Tools;
using Zalletro.Callings;
using Zalletro.World.Obstacles;
using Zalletro.Controllers.Controls;

namespace Zalletro.Controllers.Actions
{
	public class ActionWander : BaseAction
	{
		[Header("Настройки:")]
		[Tooltip("Точка маршрута")]
			private Vector3? WalkPoint;
		[Tooltip("Точка маршрута")]
			private Vector3? EndPoint;

		[Header("Закрытые:")]
		private Pathfinding m_PathFinder;
		private Movement m_Movement;
		private Turning m_Turning;
		private Coroutine m_Coroutine;

		#region вызовы из контроллера

		public override void Init(BaseController controller)
		{
			base.Init(controller);

			m_PathFinder = controller.Passport.Pathfinding;
			m_Movement = controller.Passport.Movement;
			m_Turning = controller.Passport.Turning;
		}
		public override void ExecuteUpdate()
		{
			if (!ActionOn) return;

			if (WalkPoint == null)
			{
				// A new point is fetched only when the last one was cleared; the body turns to it
				// and movement stops for this frame.
				bool isPointFound = m_PathFinder.TryNext(out WalkPoint);

				m_Turning.SetBodyTarget(WalkPoint, isPointFound);
				m_Movement.SetDirection(Vector3.zero);

				if (!isPointFound)
				{
					ActionOn = false;
					return;
				}
			}

			var route = WalkPoint.Value - transform.position;
			// Height is dropped so only the horizontal offset reaches MoveToPoint; a false return
			// clears WalkPoint, so the next frame fetches the following point.
			route.y = 0;

			if (!m_Movement.MoveToPoint(route, 0.25f)) WalkPoint = null;
		}
		public override void OnStartAction()
		{
			EndPoint = m_Memory.Building.GetEntryPos();

			if (EndPoint != null) m_PathFinder.PaveTheWay(EndPoint.Value);
		}
		#endregion

		#region процессы

		public void CheckSignboard(float param)
		{
			if (m_Memory.Target.TryGetComponent(out Signboard signboard))
			{
				m_Turning.SetBodyTarget(signboard.transform, true);
				m_Turning.SetHeadTarget(signboard.transform, true);
				m_Movement.SetDirection(Vector3.zero);
				ActionOn = false;

				// Randomizer.Testluck(param) chooses between taking the signboard's building as
				// the new goal and resuming the current point; both branches switch the action
				// back on.
				if (Randomizer.Testluck(param))
				{
					StartCoroutine(Timer.DeferredEvent(5f, () =>
					{
						m_Memory.Building = signboard.Building;
						WalkPoint = null;

						EndPoint = m_Memory.Building.GetEntryPos();

						if (EndPoint != null) m_PathFinder.PaveTheWay(EndPoint.Value);

						m_Turning.SetHeadTarget(default(Vector3?), true);
						ActionOn = true;
					}));
				}
				else
				{
					StartCoroutine(Timer.DeferredEvent(5f, () =>
					{
						m_Turning.SetBodyTarget(WalkPoint, true);
						m_Turning.SetHeadTarget(default(Vector3?), true);
						ActionOn = true;
					}));
				}
			}
		}
		#endregion
	}
}
