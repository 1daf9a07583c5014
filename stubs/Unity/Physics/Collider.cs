// Stand-in for Unity's Collider: no simulation; every collider is a sphere (center in local space, radius) for the queries.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Vector3 m_Center = default;
        [SerializeField] private float m_Radius = 0.5f;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        // The point of the sphere nearest to position; position itself when it is inside.
        public Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 centre = WorldCenter;
            float r = WorldRadius;
            Vector3 offset = position - centre;
            float distance = offset.magnitude;
            if (distance <= r)
            {
                return position;
            }
            return centre + offset * (r / distance);
        }

        internal Vector3 WorldCenter => transform.TransformPoint(m_Center);

        // The radius scaled by the largest axis of the object's world scale, as Unity scales a sphere.
        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float largest = Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
                return m_Radius * largest;
            }
        }
    }
}
