/*
 * Moves a CharacterController each frame from three inputs: a local input direction scaled by the
 * current step type's speed, a vertical velocity kept by jumps and gravity, and an accumulated
 * external force that decays by drag. Callers set only direction, speed type, jumps and forces.
 * Update moves the character only while the controller component is enabled, which SetActive
 * toggles. After each move the horizontal speed drives StepEvents, which fires the sneak, walk or
 * sprint event at an interval that shrinks as speed grows.
 */
namespace Zalletro.Controllers.Controls
{
    using System;
    using Zalletro.Types;
    using UnityEngine;
    using UnityEngine.Events;

    [RequireComponent( typeof( CharacterController ) )]
    public class Movement : MonoBehaviour
    {
        [Header("Настройки:")]
        [Tooltip( "Скорость скрытного передвижения" )]
        public float SneakSpeed = 2f;
        [Tooltip( "Скорость шага" )]
        public float WalkSpeed = 5f;
        [Tooltip( "Скорость бега" )]
        public float SprintSpeed = 10f;
        [Tooltip( "Сила прыжка" )]
        public float JumpForce = 8f;
        [Tooltip( "Сила гравитации" )]
        public float GravityForce = 9.8f;

        public StepEvents StepEvents;
        [Header("Настройки шагов:")]
        [Tooltip( "Интервал между шагами" )]
        public float baseStepSpeed = 0.5f;

        [Tooltip( "Текущая скорость" )]
        private StepsType m_CurrentType = StepsType.Walk;

        [Header("Закрытые:")]
        private CharacterController m_Controller;

        [Tooltip( "Пришедшее направление" )]
        private Vector3 m_InputDirection;
        [Tooltip( "Итоговое направление" )]
        private Vector3 m_MoveDirection;

        [Tooltip( "Накопленная внешняя сила (взрыв, удар, бросок)" )]
        private Vector3 externalForce;
        [Tooltip( "Насколько быстро кот тормозит после броска (сопротивление воздуха)" )]
        private float drag = 3f;

        void Awake()
        {
            m_Controller = GetComponent<CharacterController>();
        }

        void Update()
        {
            if (m_Controller.enabled)
            {
                Move();
                ApplyGravity();
            }
        }

        public void SetActive( bool active )
        {
            if (!active)
            {
                // Clearing input while disabled means the character does not walk off in the old
                // direction when re-enabled.
                m_InputDirection = Vector3.zero;
            }

            m_Controller.enabled = active;
        }

        public void SetDirection( Vector3 direction )
        {
            m_InputDirection = direction;
        }

        public void SetSpeed( StepsType stepsType = StepsType.Walk )
        {
            m_CurrentType = stepsType;
        }

        public void TryJump()
        {
            if (m_Controller.isGrounded)
            {
                m_MoveDirection.y = JumpForce;
            }
        }

        public void AddForce( Vector3 force )
        {
            externalForce += force;
        }

        /// <summary>
        /// Дёргает подойти к точке: форвард будет использован своим
        /// дотом, возвращает false если точка слишком близко
        /// </summary>
        public bool MoveToPoint( Vector3 direction, float claim = 0.25f )
        {
            // Compares squared length, so the default 0.25 stops the character within 0.5 units.
            if (direction.sqrMagnitude < claim)
            {
                SetDirection( Vector3.zero );

                return false;
            }

            float angle = Vector3.Dot( transform.forward, direction.normalized );
            // Speed is gated by the fourth power of the facing cosine: a target 60° off gives
            // 0.5^4 = 0.0625, and anything past 90° gives 0. The character therefore mostly turns
            // in place until Turning lines it up.
            float suppress = Mathf.Pow( Mathf.Max( 0f, angle ), 4 );

            // The direction is local forward; Move turns it into world space with
            // TransformDirection.
            SetDirection( Vector3.forward * suppress );

            return true;
        }

        private void Move()
        {
            Vector3 velocity = transform.TransformDirection( m_InputDirection ) * GetSpeed();
            // Horizontal speed comes from the input, while vertical speed carries over from the
            // jump and gravity state.
            velocity.y = m_MoveDirection.y;

            Vector3 finalMove = velocity * Time.deltaTime;

            // Forces of 0.1 or less are ignored, and once decay drops a force below that it is
            // snapped to zero instead of shrinking forever.
            if (externalForce.magnitude > 0.1f)
            {
                finalMove += externalForce * Time.deltaTime;
                externalForce = Vector3.Lerp( externalForce, Vector3.zero, drag * Time.deltaTime );

                if (externalForce.magnitude <= 0.1f)
                {
                    externalForce = Vector3.zero;
                }
            }

            m_Controller.Move( finalMove );

            float speed = new Vector3( m_Controller.velocity.x, 0, m_Controller.velocity.z ).magnitude;
            if (m_Controller.isGrounded && speed > 0.1f)
            {
                // The interval scales inversely with speed relative to WalkSpeed and is capped at
                // twice baseStepSpeed. With defaults, speed 10 gives 0.5 / 2 = 0.25 s, and speed 2
                // gives 1.25, clamped to 1.0 s.
                float stepInterval = Mathf.Clamp( baseStepSpeed / (speed / WalkSpeed), 0f, baseStepSpeed * 2f );
                StepEvents.Invoke( m_CurrentType, stepInterval );
            }
        }


        private void ApplyGravity()
        {
            if (!m_Controller.isGrounded)
            {
                m_MoveDirection.y -= GravityForce * Time.deltaTime;
            }
            else
            {
                // A small constant downward speed while grounded keeps the controller pressed to
                // the ground, so fall speed does not build up.
                m_MoveDirection.y = -1f;
            }
        }

        private float GetSpeed()
        {
            switch (m_CurrentType)
            {
                case StepsType.Walk: return WalkSpeed;
                case StepsType.Sneak: return SneakSpeed;
                case StepsType.Sprint: return SprintSpeed;
                // Unknown step types fall back to walking speed.
                default: return WalkSpeed;
            }
        }
    }

    [Serializable]
    public class StepEvents
    {
        [Tooltip( "Событие шага при подкрадывании" )]
        public UnityEvent SneakEvent;
        [Tooltip( "Событие шага при ходьбе" )]
        public UnityEvent WalkEvent;
        [Tooltip( "Событие шага при беге" )]
        public UnityEvent SprintEvent;
        [Tooltip( "Таймер для звука шагов" )]
        private float m_FootstepTimer;

        public void Invoke( StepsType type, float interval )
        {
            // The timer counts down only on frames when Invoke is called, that is while grounded
            // and moving, so it pauses otherwise.
            m_FootstepTimer -= Time.deltaTime;

            if (m_FootstepTimer <= 0f)
            {
                switch (type)
                {
                    case StepsType.Sneak: SneakEvent?.Invoke();  break;
                    case StepsType.Walk:  WalkEvent?.Invoke();   break;
                    case StepsType.Sprint: SprintEvent?.Invoke(); break;
                }

                // The new interval is read only when a step fires, so a speed change shows from
                // the next step on.
                m_FootstepTimer = interval;
            }
        }
    }
}
