// Stand-in for Unity's Physics queries: computed over the enabled colliders of the active scene objects, each taken as a sphere.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // Fills results with the colliders that the ray meets within maxDistance (distance 0 when the
        // origin is inside), in scene order, at most results.Length; returns the count.
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            if (results == null)
            {
                throw new ArgumentNullException(nameof(results));
            }
            float length = direction.magnitude;
            if (length <= 0f)
            {
                return 0;
            }
            Vector3 unit = direction / length;
            int count = 0;
            foreach (Collider collider in CollidersIn(layerMask))
            {
                if (count >= results.Length)
                {
                    break;
                }
                if (RaySphere(origin, unit, collider.WorldCenter, collider.WorldRadius, out float distance) && distance <= maxDistance)
                {
                    results[count] = new RaycastHit(collider, distance);
                    count++;
                }
            }
            return count;
        }

        // Fills results with the colliders whose spheres touch the given sphere, in scene order, at
        // most results.Length; returns the count.
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            if (results == null)
            {
                throw new ArgumentNullException(nameof(results));
            }
            int count = 0;
            foreach (Collider collider in CollidersIn(layerMask))
            {
                if (count >= results.Length)
                {
                    break;
                }
                float reach = radius + collider.WorldRadius;
                if ((collider.WorldCenter - position).sqrMagnitude <= reach * reach)
                {
                    results[count] = collider;
                    count++;
                }
            }
            return count;
        }

        private static List<Collider> CollidersIn(int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject gameObject in Host.SceneObjects)
            {
                if (!gameObject.activeInHierarchy || (layerMask & (1 << gameObject.layer)) == 0)
                {
                    continue;
                }
                foreach (Collider collider in gameObject.GetComponents<Collider>())
                {
                    if (collider.enabled)
                    {
                        found.Add(collider);
                    }
                }
            }
            return found;
        }

        // The distance along the unit ray to where it enters the sphere; 0 when it starts inside.
        private static bool RaySphere(Vector3 origin, Vector3 unit, Vector3 centre, float radius, out float distance)
        {
            distance = 0f;
            Vector3 toCentre = centre - origin;
            float squaredRadius = radius * radius;
            float squaredLength = toCentre.sqrMagnitude;
            if (squaredLength <= squaredRadius)
            {
                return true;
            }
            float along = Vector3.Dot(toCentre, unit);
            if (along < 0f)
            {
                return false;
            }
            float squaredMiss = squaredLength - along * along;
            if (squaredMiss > squaredRadius)
            {
                return false;
            }
            distance = along - (float)Math.Sqrt(squaredRadius - squaredMiss);
            return true;
        }
    }
}
