// Stand-in for Unity's Collider and BoxCollider: axis-aligned boxes in world space (rotation ignored).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>The world-space box: local box scaled by lossyScale, moved by position.</summary>
        public Bounds bounds
        {
            get
            {
                AxisBox box = InternalWorldBox();
                return new Bounds((box.min + box.max) * 0.5f, box.max - box.min);
            }
        }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>The box center and size in the object's own space.</summary>
        internal virtual void InternalLocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
        }

        internal AxisBox InternalWorldBox()
        {
            InternalLocalBox(out Vector3 center, out Vector3 size);
            Vector3 scale = transform.lossyScale;
            Vector3 worldCenter = transform.position + Vector3.Scale(center, scale);
            Vector3 worldSize = Vector3.Scale(size, scale);
            Vector3 half = new Vector3(System.Math.Abs(worldSize.x), System.Math.Abs(worldSize.y), System.Math.Abs(worldSize.z)) * 0.5f;
            return new AxisBox(worldCenter - half, worldCenter + half);
        }

        /// <summary>Takes part in queries and contacts: alive, on an active object.</summary>
        internal bool InternalIsLive()
        {
            return this != null && gameObject != null && gameObject.activeInHierarchy;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override void InternalLocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
        }
    }

    /// <summary>An axis-aligned box in world space.</summary>
    internal struct AxisBox
    {
        public Vector3 min;
        public Vector3 max;

        public AxisBox(Vector3 min, Vector3 max)
        {
            this.min = min;
            this.max = max;
        }

        public Vector3 center { get { return (min + max) * 0.5f; } }

        public static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        public static Vector3 Set(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
            return v;
        }

        public static Vector3 Axis(int axis, float sign)
        {
            return Set(Vector3.zero, axis, sign);
        }

        /// <summary>True when the boxes share some volume (touching faces do not count).</summary>
        public bool Overlaps(AxisBox other)
        {
            return min.x < other.max.x && other.min.x < max.x
                && min.y < other.max.y && other.min.y < max.y
                && min.z < other.max.z && other.min.z < max.z;
        }

        public AxisBox Offset(Vector3 delta)
        {
            return new AxisBox(min + delta, max + delta);
        }

        public AxisBox Grow(Vector3 halfSize)
        {
            return new AxisBox(min - halfSize, max + halfSize);
        }

        /// <summary>Slab test of a ray (unit direction) against the box. A ray starting inside
        /// the box does not hit it, as in Unity.</summary>
        public bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Get(origin, axis), d = Get(direction, axis);
                float lo = Get(min, axis), hi = Get(max, axis);
                if (d == 0f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
                if (t1 > enter) enter = t1;
                if (t2 < exit) exit = t2;
                if (enter > exit) return false;
            }
            if (enter < 0f || enter > maxDistance) return false;
            distance = enter;
            return true;
        }
    }
}
