/*
 * Consume action that only caches the controller's Pathfinding, Movement and Turning from its
 * Passport in Init, after base initialization. CheckSignboard takes a float and has an empty body.
 */
using Zalletro.Callings;
using Zalletro.Controllers.Controls;
using Zalletro.Tools;
using Zalletro.Types;
using Zalletro.World.Buildings;
using UnityEngine;

namespace Zalletro.Controllers.Actions
{
    public class ActionConsume : BaseAction
    {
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

        public void CheckSignboard( float param )
        {
            // empty
        }
    }
}
