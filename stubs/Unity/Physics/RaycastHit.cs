// Stand-in for Unity's RaycastHit: what a ray met (collider, distance along the ray, point).
namespace UnityEngine
{
    public struct RaycastHit
    {
        private Collider m_Collider;
        private float m_Distance;
        private Vector3 m_Point;

        internal RaycastHit(Collider collider, float distance, Vector3 point)
        {
            m_Collider = collider;
            m_Distance = distance;
            m_Point = point;
        }

        public Collider collider => m_Collider;

        public float distance => m_Distance;

        public Vector3 point => m_Point;
    }
}
