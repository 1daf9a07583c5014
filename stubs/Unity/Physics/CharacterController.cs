// Stand-in for Unity's CharacterController: Move shifts its transform, stopping at the ground plane y = 0; no other collisions.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        private bool m_IsGrounded;
        private Vector3 m_Velocity;

        // Whether the last Move ended on the ground plane.
        public bool isGrounded => m_IsGrounded;

        // The last Move's actual displacement divided by Time.deltaTime.
        public Vector3 velocity => m_Velocity;

        // Nothing while the controller is disabled.
        public void Move(Vector3 motion)
        {
            if (!enabled)
            {
                return;
            }
            Vector3 start = transform.position;
            Vector3 end = start + motion;
            bool grounded = end.y <= 0f;
            if (grounded)
            {
                end.y = 0f;
            }
            transform.position = end;
            m_IsGrounded = grounded;
            m_Velocity = Time.deltaTime > 0f ? (end - start) / Time.deltaTime : Vector3.zero;
        }
    }
}
