// Stand-in for the Unity engine's 2D physics: colliders report world bounds from their transform,
// and a raycast finds the nearest live collider on the asked layers. No body is simulated.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size
        {
            get { return extents * 2f; }
            set { extents = value * 0.5f; }
        }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds other)
        {
            return min.x <= other.max.x && max.x >= other.min.x
                && min.y <= other.max.y && max.y >= other.min.y
                && min.z <= other.max.z && max.z >= other.min.z;
        }

        public bool Contains(Vector3 point)
        {
            return point.x >= min.x && point.x <= max.x
                && point.y >= min.y && point.y <= max.y
                && point.z >= min.z && point.z <= max.z;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        /// <summary>A point collider at the offset; shaped colliders override this.</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>The axis-aligned box around the four rotated and scaled corners.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector2 half = size * 0.5f;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, 0);
                foreach (Vector2 corner in new[] { new Vector2(-half.x, -half.y), new Vector2(half.x, -half.y), new Vector2(half.x, half.y), new Vector2(-half.x, half.y) })
                {
                    Vector3 p = transform.TransformPoint(offset + corner);
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), 0);
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), 0);
                }
                Vector3 center = (min + max) * 0.5f;
                center.z = transform.position.z;
                return new Bounds(center, max - min);
            }
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static,
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
    }

    [Serializable]
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            var best = new RaycastHit2D();
            float bestDistance = float.PositiveInfinity;
            foreach (Collider2D collider in Engine.LiveComponents().OfType<Collider2D>().ToList())
            {
                if (!collider.isActiveAndEnabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                if (EnterDistance(collider.bounds, origin, dir, out float d) && d <= distance && d < bestDistance)
                {
                    bestDistance = d;
                    best = new RaycastHit2D { collider = collider, point = origin + dir * d, distance = d };
                }
            }
            return best;
        }

        static bool EnterDistance(Bounds b, Vector2 origin, Vector2 dir, out float distance)
        {
            float tMin = 0f;
            float tMax = float.PositiveInfinity;
            float[] o = { origin.x, origin.y };
            float[] d = { dir.x, dir.y };
            float[] lo = { b.min.x, b.min.y };
            float[] hi = { b.max.x, b.max.y };
            for (int i = 0; i < 2; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-6f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            }
            distance = tMin;
            return tMin <= tMax;
        }
    }
}
