/*
 * Runs an AI-driven character: each frame it executes its controller actions while On, and it can
 * fade a renderer's color toward the color of the current ActionMode. Every mode change, including
 * the initial mode in Start, is broadcast through Reactions.ChangeBrainMode. Being picked up
 * disables Movement and clears the mode and the body target. Being put down pushes the character
 * along the throw direction and re-enables movement.
 */
namespace Zalletro.Controllers
{
    using Zalletro.Callings;
    using Zalletro.Controllers.Controls;
    using Zalletro.Tools;
    using Zalletro.Types;
    using Zalletro.World.Logics;
    using Zalletro.World.Targets;
    using UnityEngine;

    [RequireComponent( typeof( Pathfinding ) )]
    [RequireComponent( typeof( Movement ) )]
    [RequireComponent( typeof( Turning ) )]
    public class Brain : BaseController
    {
        [Header("Тонкие настройки:")]
        [Tooltip( "Реакции" )]
        public BrainReactions Reactions;

        [Tooltip( "Скорость смены цвета" )]
        public float transitionSpeed = 5f; // Настраивай скорость перехода

        [Header("Настройки цвета:")]
        [Tooltip( "Менять цвет" )]
        public bool ChangeColorOn;
        [Tooltip( "Где менять цвет" )]
        public Renderer Body;

        /// <summary>
        /// Reused block that sets per-renderer color overrides without creating material copies.
        /// </summary>
        private MaterialPropertyBlock _propBlock;

        /// <summary>
        /// Color currently shown, moving toward the mode color each frame.
        /// </summary>
        private Color _visualColor;

        [Header("Закрыте:")]
        private Movement m_Movement;
        private Turning  m_Turning;

        protected override void Awake()
        {
            Passport.Initialization( gameObject );

            m_Movement = GetComponent<Movement>();
            m_Turning = GetComponent<Turning>();

            _propBlock = new MaterialPropertyBlock();
            // Starting at the mode color means there is no fade on the first frame.
            _visualColor = ColorTools.GetModeColor( CurrentMode );

            base.Awake();
        }

        private void Start()
        {
            Reactions.ChangeBrainMode?.Invoke( CurrentMode );
        }

        private void Update()
        {
            if (On)
            {
                ExecuteActions();
            }

            if (ChangeColorOn)
            {
                Color targetColor = ColorTools.GetModeColor( CurrentMode );
                // Each frame covers a fraction Time.deltaTime × transitionSpeed of the remaining
                // gap: at 60 fps and speed 5 that is about 8%.
                _visualColor = Color.Lerp( _visualColor, targetColor, Time.deltaTime * transitionSpeed );

                // Reading the block first keeps other properties already set on the renderer.
                Body.GetPropertyBlock( _propBlock );
                _propBlock.SetColor( "_BaseColor", _visualColor );
                Body.SetPropertyBlock( _propBlock );
            }
        }

        public override void PickUp()
        {
            m_Movement.SetActive( false );
            ChangeMode( ActionMode.None );
            // Clears the body target and switches body turning off.
            m_Turning.SetBodyTarget( default( Vector3? ), false );
        }

        public override void PickDown( Vector3 throwDirection )
        {
            // Moves the character half a unit along the throw direction before movement resumes.
            transform.position += throwDirection * 0.5f;
            m_Movement.SetActive( true );

            if (m_Movement != null)
            {
                // Throw impulse tilted upward with length 2: for direction (1,0,0) it is about
                // (1.92, 0.57, 0), after which Movement's drag decays it.
                Vector3 impulse = (throwDirection + Vector3.up * 0.3f).normalized * 2f;
                m_Movement.AddForce( impulse );
            }
        }

        protected override void ChangeMode( ActionMode newMode )
        {
            base.ChangeMode( newMode );
            Reactions.ChangeBrainMode?.Invoke( CurrentMode );
        }
    }
}
