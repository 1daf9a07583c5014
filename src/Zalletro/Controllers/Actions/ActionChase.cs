/*
 * Drives a chase toward the remembered target. On start, Turning keeps the body facing the target
 * at three times the base turn rate and Movement switches to sprint. Each update sends the
 * flattened offset to the target into Movement.MoveToPoint. Losing the target ends the action
 * through the controller, either at once or after ChangeDelay seconds via a coroutine. Stopping
 * restores walk speed, base turn rate and zero input, and cancels any pending end.
 */
using Zalletro.Callings;
using Zalletro.Controllers.Controls;
using Zalletro.Tools;
using Zalletro.Types;
using Zalletro.World.Buildings;
using Zalletro.World.Targets;
using UnityEngine;

namespace Zalletro.Controllers.Actions
{
    public class ActionChase : BaseAction
    {
        [Header("Настройки:")]
        [Tooltip( "Задержка перед переходом" )]
        public float ChangeDelay;

        [Header("Закрытые:")]
        private Pathfinding m_PathFinder;
        private Movement    m_Movement;
        private Turning     m_Turning;

        private Coroutine m_Coroutine;

        public override void Init( BaseController controller )
        {
            base.Init( controller );

            m_PathFinder = controller.Passport.Pathfinding;
            m_Movement = controller.Passport.Movement;
            m_Turning = controller.Passport.Turning;
        }

        public override void ExecuteUpdate()
        {
            // With no target nothing is sent, so the last direction given to Movement stays in
            // force.
            if (m_Memory.Target == null) return;

            var route = m_Memory.Target.transform.position - transform.position;
            // Zeroing height keeps the target's elevation out of MoveToPoint's reach test: a
            // target 0.4 units away horizontally counts as reached (0.16 < 0.25) whatever its
            // height.
            route.y = 0;

            m_Movement.MoveToPoint( route );
        }

        public override void OnStartAction()
        {
            m_Turning.SetBodyTarget( m_Memory.Target.transform, true );
            m_Movement.SetSpeed( StepsType.Sprint );
            m_Turning.BodyRotationSpeed = m_Turning.BaseBodyRotationSpeed * 3f;
        }

        public override void OnStopAction()
        {
            m_Movement.SetSpeed( StepsType.Walk );
            m_Movement.SetDirection( Vector3.zero );
            m_Turning.BodyRotationSpeed = m_Turning.BaseBodyRotationSpeed;
            StopChangeMode();
        }

        public override void OnLostTarget()
        {
            StartChangeMode( ChangeDelay );
        }

        public void CheckSound()
        {
            // empty
        }

        private void StartChangeMode( float delay )
        {
            if (delay <= 0f)
            {
                m_Controller.ExecuteEnd();
            }
            else
            {
                // The callback ends the action and then clears the stored handle, so
                // StopChangeMode will not try to stop a finished coroutine.
                m_Coroutine = StartCoroutine( Timer.DeferredEvent( delay, () =>
                {
                    m_Controller.ExecuteEnd();
                    m_Coroutine = null;
                } ) );
            }
        }

        private void StopChangeMode()
        {
            // Cancelling here stops a pending end from firing after the action has already
            // stopped.
            if (m_Coroutine != null)
            {
                StopCoroutine( m_Coroutine );
                m_Coroutine = null;
            }
        }
    }
}
