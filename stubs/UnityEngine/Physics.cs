// Stand-in for UnityEngine's colliders, Physics queries and LayerMask: sphere and axis-aligned box bounds
// (world position and scale; box rotation is ignored), layers from the host's table.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual bool IsSphere { get { return false; } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 HalfSize(Vector3 scale) { return Vector3.zero; }
        internal virtual float Radius(Vector3 scale) { return 0f; }

        /// <summary>World bounds, measured by Measure(): center, half size (box) or radius (sphere); order in the frame's list.</summary>
        internal Vector3 wc, wh;
        internal float wr;
        internal int order;

        internal float Extent { get { return IsSphere ? wr : wh.x; } }

        internal void Measure()
        {
            Vector3 s = transform.lossyScale;
            s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            wc = transform.TransformPoint(LocalCenter);
            wh = HalfSize(s);
            wr = Radius(s);
        }

        internal bool Overlaps(Collider other)
        {
            if (IsSphere && other.IsSphere)
                return (wc - other.wc).sqrMagnitude < (wr + other.wr) * (wr + other.wr);
            if (!IsSphere && !other.IsSphere)
            {
                Vector3 d = wc - other.wc, h = wh + other.wh;
                return Mathf.Abs(d.x) < h.x && Mathf.Abs(d.y) < h.y && Mathf.Abs(d.z) < h.z;
            }
            Collider sphere = IsSphere ? this : other, box = IsSphere ? other : this;
            Vector3 p = sphere.wc, c = box.wc, b = box.wh;
            Vector3 closest = new Vector3(Mathf.Clamp(p.x, c.x - b.x, c.x + b.x), Mathf.Clamp(p.y, c.y - b.y, c.y + b.y), Mathf.Clamp(p.z, c.z - b.z, c.z + b.z));
            return (p - closest).sqrMagnitude < sphere.wr * sphere.wr;
        }

        /// <summary>Distance along dir (a unit vector) at which a sphere of the given radius starting at origin first
        /// touches this collider, and the normal there; 0 and -dir when they overlap at the start.</summary>
        internal bool Cast(Vector3 origin, float radius, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = -dir;
            Measure();
            Vector3 c = wc;
            if (IsSphere)
            {
                float r = wr + radius;
                Vector3 oc = origin - c;
                if (oc.sqrMagnitude < r * r)
                    return true;
                float b = Vector3.Dot(oc, dir), disc = b * b - (oc.sqrMagnitude - r * r);
                if (disc < 0f || dir.sqrMagnitude == 0f)
                    return false;
                distance = -b - Mathf.Sqrt(disc);
                normal = (origin + dir * distance - c).normalized;
                return distance >= 0f;
            }
            Vector3 h = wh + new Vector3(radius, radius, radius);
            float[] o = { origin.x - c.x, origin.y - c.y, origin.z - c.z }, d = { dir.x, dir.y, dir.z }, half = { h.x, h.y, h.z };
            if (Mathf.Abs(o[0]) < half[0] && Mathf.Abs(o[1]) < half[1] && Mathf.Abs(o[2]) < half[2])
                return true;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f)
                {
                    if (Mathf.Abs(o[i]) >= half[i])
                        return false;
                    continue;
                }
                float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float s = t1; t1 = t2; t2 = s;
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                }
                far = Mathf.Min(far, t2);
            }
            if (near > far || near < 0f)
                return false;
            float[] n = new float[3];
            n[axis] = d[axis] > 0f ? -1f : 1f;
            distance = near;
            normal = new Vector3(n[0], n[1], n[2]);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool IsSphere { get { return true; } }
        internal override Vector3 LocalCenter { get { return center; } }
        internal override float Radius(Vector3 scale) { return radius * Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 HalfSize(Vector3 scale) { return Vector3.Mul(size, scale) * 0.5f; }
    }

    public struct RaycastHit
    {
        public Vector3 normal { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Whether a ray hits a collider on the mask's layers within the distance; colliders that contain the
        /// origin are not hit, as in Unity.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            Vector3 dir = direction.normalized;
            foreach (Collider c in Query(layerMask))
            {
                float distance;
                Vector3 normal;
                if (c.Cast(origin, 0f, dir, out distance, out normal) && distance > 0f && distance <= maxDistance)
                    return true;
            }
            return false;
        }

        /// <summary>Sweeps a sphere; writes up to results.Length hits and returns their number. A collider that overlaps
        /// the sphere at the start gives a hit whose normal is -direction.</summary>
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask)
        {
            Vector3 dir = direction.normalized;
            int count = 0;
            foreach (Collider c in Query(layerMask))
            {
                float distance;
                Vector3 normal;
                if (count < results.Length && c.Cast(origin, radius, dir, out distance, out normal) && distance <= maxDistance)
                    results[count++] = new RaycastHit { normal = normal };
            }
            return count;
        }

        static List<Collider> Query(int layerMask)
        {
            return Engine.Colliders().FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0);
        }
    }

    public struct LayerMask
    {
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }

        /// <summary>The layer the host defined under that name, else -1.</summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            return Engine.layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}
