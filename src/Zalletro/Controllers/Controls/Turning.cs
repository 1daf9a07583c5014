/*
 * Rotates the character's body and head toward targets and applies look input. In LateUpdate the
 * body, if following, yaws toward a live Transform or a fixed point at BodyRotationSpeed degrees
 * per second. The head, if following, turns toward a live Transform, a fixed point, or a default
 * point in front of it, within the HeadMaxAngle limits. The Set*Target overloads choose between
 * live and fixed targets and can switch following on or off. ApplyLook keeps accumulated yaw and
 * pitch, which ForceTurn seeds from a rotation.
 */
using Zalletro.World.Targets;
using UnityEngine;

namespace Zalletro.Controllers.Controls
{
    public class Turning : MonoBehaviour
    {
        [Header("Настройки головы:")]
        [Tooltip( "Следить или нет" )]
        public bool HeadFollowOn;
        [Tooltip( "Ссылка на цель для головы" )]
        public Transform HeadTarget;
        /// <summary>
        /// Fixed head look point, used when HeadTarget is null.
        /// </summary>
        public Vector3?  HeadTargetStatic;
        [Tooltip( "Скорость поворота головы" )]
        public float HeadRotationSpeed = 50f;
        [Tooltip( "Максимальный угол поворота головы вверх и вниз (в градусах)" )]
        public Vector2 HeadMaxAngle = new Vector2( 30f, 60f );
        [Tooltip( "Ссылка на голову" )]
        public Transform Head;
        [Header("Закрытые:")]
        [Tooltip( "Дефолтный поворот для головы" )]
        private Transform m_HeadDefault;

        [Header("Настройки тела:")]
        [Tooltip( "Следить или нет" )]
        public bool BodyFollowOn;
        [Tooltip( "Ссылка на цель для тела" )]
        public Transform BodyTarget;
        public Vector3?  BodyTargetStatic;
        /// <summary>
        /// Reference turn rate that callers can restore BodyRotationSpeed to after speeding it up.
        /// </summary>
        public float     BaseBodyRotationSpeed = 20f;
        [Tooltip( "Скорость поворота тела" )]
        public float BodyRotationSpeed = 20f;

        [Header("Настройки камеры:")]
        [Tooltip( "Объект камеры" )]
        public Transform cameraTransform;
        [Tooltip( "Чувствительность" )]
        public float sensitivity = 0.2f;
        [Tooltip( "Гладкость" )]
        public float smoothing = 0.15f;
        [Tooltip( "Положение на осях (для камеры)" )]
        private Vector2 cameraVelocity;
        [Tooltip( "Интерполяция поворота (для камеры)" )]
        private Vector2 frameVelocity;

        void Awake()
        {
            if (Head != null)
            {
                GameObject temp = new GameObject();
                temp.transform.parent = transform;
                // The rest point sits at the head's local position pushed one unit along local z,
                // so looking at it points the head straight ahead.
                temp.transform.localPosition = Head.localPosition + new Vector3( 0, 0, 1 );
                temp.name = "Default head rotate";

                m_HeadDefault = temp.transform;
            }

            // Seeds the look angles from the starting rotation, so the first ApplyLook does not
            // snap the body to zero yaw.
            ForceTurn( transform.rotation );
        }

        void LateUpdate()
        {
            // Running in LateUpdate means rotations act on positions that Update methods already
            // changed this frame.
            if (BodyFollowOn)
            {
                BodyFollow();
            }

            if (HeadFollowOn && (Head != null))
            {
                HeadFollow();
            }
        }

        public void SetHeadTarget( Transform target = null, bool? on = null )
        {
            HeadTarget = target;
            // A snapshot of the target's position is kept too, so if HeadTarget is later cleared
            // alone, the head keeps looking at that spot.
            HeadTargetStatic = target != null ? target.position : null;

            // A null flag leaves following as it was; only true or false changes it.
            if (on != null)
            {
                HeadFollowOn = (bool)on;
            }
        }

        public void SetHeadTarget( Vector3? target = null, bool? on = null )
        {
            HeadTarget = null;
            HeadTargetStatic = target;

            if (on != null)
            {
                HeadFollowOn = (bool)on;
            }
        }

        public void SetBodyTarget( Transform target = null, bool? on = null )
        {
            BodyTarget = target;
            // As with the head, a position snapshot backs up the live body target.
            BodyTargetStatic = target != null ? target.position : null;

            if (on != null)
            {
                BodyFollowOn = (bool)on;
            }
        }

        public void SetBodyTarget( Vector3? target = null, bool? on = null )
        {
            BodyTarget = null;
            BodyTargetStatic = target;

            if (on != null)
            {
                BodyFollowOn = (bool)on;
            }
        }

        public void ForceTurn( Quaternion rotation )
        {
            Vector3 euler = rotation.eulerAngles;
            cameraVelocity.x = euler.y;
            // Pitch is stored negated, matching the -cameraVelocity.y that ApplyLook applies to
            // the camera.
            cameraVelocity.y = -euler.x;
        }

        public void FindTarget( BaseTarget target, string param )
        {
            HeadTarget = target.transform;
            // Only the live head target is set; HeadTargetStatic is left untouched and the string
            // is not used.
            HeadFollowOn = true;
        }

        public void LostTarget( BaseTarget target, string param )
        {
            // Following stays on, so the head falls back to HeadTargetStatic or the default point.
            HeadTarget = null;
        }

        private void HeadFollow()
        {
            Vector3 targetPos;
            Vector3 toTarget;

            if (HeadTarget != null)
            {
                targetPos = HeadTarget.position;
            }
            else
            {
                // Fallback order is the live transform, then the fixed point, then the default
                // rest child.
                targetPos = HeadTargetStatic ?? m_HeadDefault.position;
            }

            toTarget = targetPos - Head.position;
            // A target almost inside the head gives no usable direction, so the frame is skipped.
            if (toTarget.sqrMagnitude < 0.001f)
            {
                return;
            }

            Vector3 direction = toTarget.normalized;
            // Working in body-local space makes the angle limits relative to where the body faces.
            Vector3 localDirection = transform.InverseTransformDirection( direction );

            Quaternion localTargetRot = Quaternion.LookRotation( localDirection );

            // DeltaAngle maps Euler angles from 0..360 to -180..180 before clamping: 350° yaw
            // becomes -10°, and 80° yaw with the default limit of 60 becomes 60°.
            float targetPitch = Mathf.Clamp( Mathf.DeltaAngle( 0, localTargetRot.eulerAngles.x ), -HeadMaxAngle.x, HeadMaxAngle.x );
            float targetYaw = Mathf.Clamp( Mathf.DeltaAngle( 0, localTargetRot.eulerAngles.y ), -HeadMaxAngle.y, HeadMaxAngle.y );

            Quaternion clampedLocalRot = Quaternion.Euler( new Vector3( targetPitch, targetYaw, 0 ) );

            // Rotation continues until the quaternions are nearly equal. Once the head settles on
            // the default point with no target at all, head following switches itself off.
            if (Quaternion.Dot( Head.localRotation, clampedLocalRot ) < (1 - 0.0001f))
            {
                Head.localRotation = Quaternion.RotateTowards( Head.localRotation, clampedLocalRot, HeadRotationSpeed * Time.deltaTime );
            }
            else if (HeadTarget == null && HeadTargetStatic == null)
            {
                HeadFollowOn = false;
            }
        }

        private void BodyFollow()
        {
            Vector3? target = BodyTarget != null ? BodyTarget.position : BodyTargetStatic;
            if (target == null)
            {
                return;
            }

            Vector3 toTarget = (Vector3)target - transform.position;
            // Flattening keeps the body upright, turning it only around the vertical axis.
            toTarget.y = 0f;
            if (toTarget.sqrMagnitude < 0.001f)
            {
                return;
            }

            Quaternion targetRot = Quaternion.LookRotation( toTarget );

            if (Quaternion.Dot( transform.rotation, targetRot ) < (1 - 0.0001f))
            {
                // RotateTowards limits the turn to BodyRotationSpeed degrees per second.
                transform.rotation = Quaternion.RotateTowards( transform.rotation, targetRot, BodyRotationSpeed * Time.deltaTime );
            }
        }

        public void ApplyLook( Vector2 input )
        {
            if (cameraTransform == null)
            {
                return;
            }

            Vector2 targetVelocity = input * sensitivity;
            // Vector2.Lerp clamps its factor to 1, so with smoothing of 1 or less (0.15 gives
            // about 6.7) frameVelocity simply becomes targetVelocity.
            frameVelocity = Vector2.Lerp( frameVelocity, targetVelocity, 1f / smoothing );

            cameraVelocity += frameVelocity;
            // Pitch is limited to straight up or straight down; yaw is not wrapped.
            cameraVelocity.y = Mathf.Clamp( cameraVelocity.y, -90f, 90f );

            // Yaw turns the whole body, while pitch turns only the camera.
            transform.localRotation = Quaternion.Euler( 0f, cameraVelocity.x, 0f );
            cameraTransform.localRotation = Quaternion.Euler( -cameraVelocity.y, 0f, 0f );
        }
    }
}
