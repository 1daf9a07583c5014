/*
 * Runs controller actions on a timer instead of every frame: first after StartInterval seconds,
 * then every LoopInterval seconds. For example, 10 and 60 give runs at 10, 70 and 130 s.
 */
namespace Zalletro.Controllers
{
    using Zalletro.World.Logics;
    using UnityEngine;

    public class Robot : BaseController
    {
        [Header("Настройки робота:")]
        [Tooltip( "Время до начала цикла" )]
        public float StartInterval = 10f;
        [Tooltip( "Интервал цикла" )]
        public float LoopInterval = 60f;

        private void Start()
        {
            ApplyModeActions( CurrentMode );
        }

        private void OnEnable()
        {
            // A LoopInterval of zero or less disables the loop.
            if (LoopInterval > 0f)
            {
                InvokeRepeating( nameof( ExecuteActions ), StartInterval, LoopInterval );
            }
        }

        private void OnDisable()
        {
            // Cancelling on disable means re-enabling does not stack a second repeat.
            CancelInvoke( nameof( ExecuteActions ) );
        }
    }
}
