/*
 * Patrol action that in Init caches the controller's Pathfinding, Movement and Turning from its
 * Passport, after base initialization. ExecuteUpdate and CheckSound have empty bodies, so running
 * it neither moves nor turns the character.
 */
using Zalletro.Callings;
using Zalletro.Controllers.Controls;
using Zalletro.Tools;
using Zalletro.Types;
using Zalletro.World.Buildings;
using UnityEngine;

namespace Zalletro.Controllers.Actions
{
    public class ActionPatrol : BaseAction
    {
        [Header("Закрытые:")]
        private Pathfinding m_PathFinder;
        private Movement    m_Movement;
        private Turning     m_Turning;

        public override void Init( BaseController controller )
        {
            base.Init( controller );

            m_PathFinder = controller.Passport.Pathfinding;
            m_Movement = controller.Passport.Movement;
            m_Turning = controller.Passport.Turning;
        }

        public override void ExecuteUpdate()
        {
        }

        public void CheckSound()
        {
            // empty
        }
    }

}
