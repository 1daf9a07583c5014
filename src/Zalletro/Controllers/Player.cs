/*
 * Reads Unity Input System actions to drive the player character. Move, speed mode and jump go to
 * Movement each frame, and look input goes to Turning in LateUpdate. ESC toggles between play and
 * menu through On and the Reactions events. While playing, one interaction per frame is taken in
 * priority order: configured hotkeys, then the selected world Action within reach, then the held
 * Pickable's uses. FindTarget, LostTarget, SelectItem and RemoveItem let other components set the
 * current selection, and each change is pushed to the UI as label text through Reactions.
 */
using Zalletro.Controllers.Controls;
using Zalletro.Types;
using Zalletro.World.Targets;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Zalletro.Controllers
{
    [RequireComponent( typeof( PlayerInput ) )]
    [RequireComponent( typeof( Movement ) )]
    [RequireComponent( typeof( Turning ) )]
    public class Player : BaseController
    {
        [Header("Тонкие настройки:")]
        [Tooltip( "Реакции" )]
        public PlayerReactions Reactions;

        [Header("Заведёные действия нажатия клавиш:")]
        public InputHotkeysEvent[] ListeningHotkeys;

        [Header("Настройки игрока:")]
        [Tooltip( "Максимальная дистанция для интерактива" )]
        public float MaxActRange = 2f;

        [Header("Закрытые:")]
        private PlayerInput m_Input;

        private Movement m_Movement;
        private Turning  m_Turning;

        /// <summary>
        /// Help text built in Awake from hotkeys that have Text; SwitchHelp shows or hides it.
        /// </summary>
        private string m_LabelHelp;
        private bool   m_HelpOn;

        private Info     m_SetectInfo;
        private Action   m_SelectAction;
        private Collider m_SelectCollader;
        private Pickable m_SelectItem;

        protected override void OnValidate()
        {
            base.OnValidate();

            if (ListeningHotkeys == null)
            {
                return;
            }

            foreach (InputHotkeysEvent item in ListeningHotkeys)
            {
                // Builds the inspector name from the input action, an optional " - Text" part and
                // " [off]" for disabled entries.
                string text = string.IsNullOrEmpty( item.Text ) ? "" : " - " + item.Text;
                string off = item.On ? "" : " [off]";
                string nameCheck = $"{item.InputAction}{text}{off}";

                if (item.Name != nameCheck)
                {
                    item.Name = nameCheck;
                }
            }
        }

        protected override void Awake()
        {
            m_Input = GetComponent<PlayerInput>();
            m_Movement = GetComponent<Movement>();
            m_Turning = GetComponent<Turning>();
            Passport.Initialization( gameObject );

            GreateLabelHelp();

            base.Awake();
        }

        private void Start()
        {
            // m_HelpOn starts false, so this first toggle shows the help.
            SwitchHelp();
        }

        private void Update()
        {
            if (m_Input.actions["ESC"].WasPressedThisFrame())
            {
                if (On)
                {
                    // Pausing clears the move input, because Moving stops running and the last
                    // direction would otherwise stay in Movement.
                    On = false;
                    m_Movement.SetDirection( Vector3.zero );

                    Reactions.OpenMenu?.Invoke();
                }
                else
                {
                    CloseMenu();

                    Reactions.CloseMenu?.Invoke();
                }

                // On the frame ESC is pressed there is no movement, look or interaction.
                return;
            }

            if (On)
            {
                Moving();
                Interactive();
            }
        }

        private void LateUpdate()
        {
            if (On)
            {
                Camera();
            }
        }

        public void GreateLabelHelp()
        {
            m_LabelHelp = "";

            // Requires ListeningHotkeys to be assigned, since it is iterated here without a null
            // check.
            foreach (InputHotkeysEvent item in ListeningHotkeys)
            {
                if (!string.IsNullOrEmpty( item.Text ))
                {
                    string html = InputHelper.GetKeyText( item.InputAction );
                    // Each entry adds the key's display text, the hotkey text and an HTML-style
                    // line break for the UI label.
                    m_LabelHelp += $"{html} {item.Text}<br>";
                }
            }
        }

        private void Moving()
        {
            Vector2 inputMove = m_Input.actions["Move"].ReadValue<Vector2>();

            Vector3 direction = new Vector3( inputMove.x, 0, inputMove.y );
            // Normalizing keeps diagonal input from being faster than straight input; zero input
            // stays zero.
            m_Movement.SetDirection( direction.normalized );

            // Sneak takes precedence over sprint when both are held.
            if (m_Input.actions["Sneak"].IsPressed())
            {
                m_Movement.SetSpeed( StepsType.Sneak );
            }
            else if (m_Input.actions["Sprint"].IsPressed())
            {
                m_Movement.SetSpeed( StepsType.Sprint );
            }
            else
            {
                m_Movement.SetSpeed( StepsType.Walk );
            }

            if (m_Input.actions["Jump"].WasPressedThisFrame())
            {
                m_Movement.TryJump();
            }
        }

        private void Camera()
        {
            Vector2 inputLook = m_Input.actions["Look"].ReadValue<Vector2>();

            m_Turning.ApplyLook( inputLook );
        }

        private void Interactive()
        {
            // Each handler returns true when it consumed a press, so lower priorities are skipped
            // that frame.
            if (HotkeysInteractive())
            {
                return;
            }

            if (GroundInteractive())
            {
                return;
            }

            HandInteractive();
        }

        private bool HotkeysInteractive()
        {
            foreach (InputHotkeysEvent item in ListeningHotkeys)
            {
                string key = item.InputAction.ToString();

                // Only the first enabled hotkey pressed this frame fires; it receives the player's
                // hitbox and the entry's parameter.
                if (item.On && m_Input.actions[key].WasPressedThisFrame())
                {
                    item.EventAction?.Invoke( Passport.Hitbox, item.Param );

                    return true;
                }
            }

            return false;
        }

        private bool GroundInteractive()
        {
            if ((m_SelectAction == null) || (m_SelectCollader == null))
            {
                return false;
            }

            // ClosestPoint measures to the collider surface, so reach is counted from the edge of
            // a large object, not its center.
            Vector3 closestPoint = m_SelectCollader.ClosestPoint( transform.position );

            if (Vector3.Distance( transform.position, closestPoint ) <= MaxActRange)
            {
                // The action label is refreshed every frame while in reach and cleared once out of
                // reach.
                Reactions.SetAction?.Invoke( m_SelectAction.LabelAct );

                foreach (var item in m_SelectAction.ActKeys)
                {
                    if (item.Value.On && m_Input.actions[item.Key].WasPressedThisFrame())
                    {
                        // The causer is set just before activation so the action receives the
                        // player's hitbox.
                        m_SelectAction.Causer = Passport.Hitbox;
                        m_SelectAction.GroundActivate( item.Key );

                        return true;
                    }
                }
            }
            else
            {
                Reactions.SetAction?.Invoke( "" );
            }

            return false;
        }

        private bool HandInteractive()
        {
            if (m_SelectItem == null)
            {
                return false;
            }

            foreach (InputHandEvent item in m_SelectItem.ListeningUses)
            {
                string key = item.InputAction.ToString();

                if (item.On && m_Input.actions[key].WasPressedThisFrame())
                {
                    // The action name is passed to the item as the key string.
                    m_SelectItem.HandActivate( key );

                    return true;
                }
            }

            return false;
        }

        public void CloseMenu()
        {
            On = true;
        }

        public void SwitchHelp()
        {
            m_HelpOn = !m_HelpOn;

            if (m_HelpOn)
            {
                Reactions.SetHelp?.Invoke( m_LabelHelp );
            }
            else
            {
                Reactions.SetHelp?.Invoke( "" );
            }
        }

        public override void FindTarget( BaseTarget target, string param )
        {
            if (target == null)
            {
                return;
            }

            // Action is tested before Info; a target of any other type leaves the current
            // selection unchanged.
            if (target is Action choice)
            {
                if (choice.LabelOn)
                {
                    Reactions.SetInfo?.Invoke( choice.Label );
                }

                m_SetectInfo = choice;
                m_SelectAction = choice;
                // The collider is cached for the reach test in GroundInteractive.
                m_SelectCollader = choice.GetComponent<Collider>();
            }
            else if (target is Info info)
            {
                if (info.LabelOn)
                {
                    Reactions.SetInfo?.Invoke( info.Label );
                }

                // A plain info target clears any action prompt and action selection.
                Reactions.SetAction?.Invoke( "" );
                m_SetectInfo = info;
                m_SelectAction = null;
                m_SelectCollader = null;
            }
        }

        public override void LostTarget( BaseTarget target, string param )
        {
            // Clears whatever is selected, regardless of which target was lost.
            if (m_SetectInfo != null)
            {
                Reactions.SetInfo?.Invoke( "" );
                m_SetectInfo = null;
            }

            if (m_SelectAction != null)
            {
                Reactions.SetAction?.Invoke( "" );
                m_SelectAction = null;
                m_SelectCollader = null;
            }
        }

        public void SelectItem( BaseTarget target, string param )
        {
            // Expects a Pickable target, whose use label is then shown in the UI.
            m_SelectItem = target as Pickable;
            Reactions.SetUse?.Invoke( m_SelectItem.LabelUse );
        }

        public void RemoveItem( BaseTarget target, string param )
        {
            m_SelectItem = null;
            Reactions.SetUse?.Invoke( "" );
        }
    }
}
