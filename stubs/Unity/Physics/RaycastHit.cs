// Stand-in for Unity's RaycastHit: what a ray met (collider, distance along the ray).
namespace UnityEngine
{
    public struct RaycastHit
    {
        private Collider m_Collider;
        private float m_Distance;

        internal RaycastHit(Collider collider, float distance)
        {
            m_Collider = collider;
            m_Distance = distance;
        }

        public Collider collider => m_Collider;

        public float distance => m_Distance;
    }
}
