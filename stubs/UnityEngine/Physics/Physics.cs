// Stand-in for Unity's UnityEngine.Physics and RaycastHit (engine stand-in): sphere overlaps over the
// colliders that exist; rays hit nothing (there is no world geometry).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
    }

    public static class Physics
    {
        public static Vector3 gravity => new Vector3(0f, -9.81f, 0f);

        // Enabled colliders on active objects whose layer is in the mask and whose bounds reach within radius of position.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && c.IsQueryShape && (layerMask & (1 << c.gameObject.layer)) != 0 && Reaches(c.bounds, position, radius))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            Collider[] found = OverlapSphere(position, radius, layerMask);
            int count = Mathf.Min(found.Length, results.Length);
            System.Array.Copy(found, results, count);
            return count;
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance)
        {
            return 0;
        }

        private static bool Reaches(Bounds b, Vector3 p, float radius)
        {
            Vector3 min = b.min;
            Vector3 max = b.max;
            Vector3 closest = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            return (closest - p).sqrMagnitude <= radius * radius;
        }
    }
}
