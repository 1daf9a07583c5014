/*
 * Base for actions driven by a controller. Init stores the controller and its memory and bakes
 * every logic and target handler. The controller then calls the virtual hooks. The two find
 * methods fire the event of the first handler that matches.
 */
using Zalletro.Types;
using Zalletro.World.Logics;
using Zalletro.World.Targets;
using UnityEngine;

namespace Zalletro.Controllers.Actions
{
	public abstract class BaseAction : MonoBehaviour
	{
		[Header("Базовые настройки:")]
		[Tooltip("Активность экшена")]
		public bool ActionOn;
		[Tooltip("Рабочие режимы")]
		public ActionMode ActiveModes;

		[Header("Тонкие Настройки:")]
		[Tooltip("Обработка обнаружения логики")]
		public LogicProceed[] FindLogic;
		[Tooltip("Обработка обнаружения целей")]
		public TargetProceed[] FindTarget;

		[Header("Закрытые:")]
		protected BaseController m_Controller;
		protected ControllerMemory m_Memory;

		#region вызовы из контроллера
		public virtual void Init(BaseController controller)
		{
			m_Controller = controller;
			m_Memory = controller.Memory;

			foreach (var element in FindLogic) element.Bake();
			foreach (var element in FindTarget) element.Bake();
		}
		/// <summary>
		/// Modes overlap bitwise: with ActiveModes set to Sloth|Lust, Lust matches, and None never
		/// matches.
		/// </summary>
		public bool IsSuitableFor(ActionMode currentMode)
		{
			return (ActiveModes & currentMode) != 0;
		}
		public virtual void ExecuteUpdate() { }
		public virtual void OnStartAction() { }
		public virtual void OnStopAction() { }
		public virtual void OnFindLogic()
		{
			if (FindLogic.Length == 0) return;

			BaseLogic logic = m_Memory.Logic;
			if (logic.Metadata == null) return;

			// Array order is the priority: only the first entry whose mode overlaps CurrentMode
			// and whose hashes match fires, and then the method returns.
			foreach (LogicProceed proceed in FindLogic)
			{
				bool hasMode = (proceed.Mode & m_Controller.CurrentMode) != 0;
				bool hasHashes = logic.Metadata.MatchesAny(proceed.Hashes);

				if (hasMode && hasHashes)
				{
					proceed.EventFind?.Invoke();
					return;
				}
			}
		}
		public virtual void OnFindTarget() 
		{
			if (FindTarget.Length == 0) return;

			BaseTarget target = m_Memory.Target;
			if (target.Metadata == null) return;

			// Uses the same first-match rule as OnFindLogic, applied to the remembered target's
			// metadata.
			foreach (TargetProceed proceed in FindTarget)
			{
				bool hasMode = (proceed.Mode & m_Controller.CurrentMode) != 0;
				bool hasHashes = target.Metadata.MatchesAny(proceed.Hashes);

				if (hasMode && hasHashes)
				{
					proceed.EventFind?.Invoke();

					return;
				}
			}
		}
		public virtual void OnLostTarget() { }
		#endregion
	}
}
