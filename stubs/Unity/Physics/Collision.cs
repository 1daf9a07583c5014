// Stand-in for Unity's Collision: the contact that a host sends with OnCollisionEnter.
namespace UnityEngine
{
    public class Collision
    {
        private readonly Vector3 m_RelativeVelocity;

        // Host-only: a contact with the given relative velocity.
        public Collision(Vector3 relativeVelocity)
        {
            m_RelativeVelocity = relativeVelocity;
        }

        public Vector3 relativeVelocity => m_RelativeVelocity;
    }
}
