// Stand-in for Unity's Rigidbody: values kept; SweepTest sweeps its collider boxes. Physics does not move it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }

        /// <summary>Sweeps this body's solid collider boxes along the direction; the nearest
        /// other solid box met within maxDistance is the hit. Boxes it already overlaps are not hit.</summary>
        public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;

            var own = new List<Collider>();
            var others = new List<Collider>();
            foreach (Object found in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = found as Collider;
                if (c == null || c.isTrigger || !c.InternalIsLive()) continue;
                if (c.attachedRigidbody == this) own.Add(c);
                else others.Add(c);
            }

            bool hit = false;
            float best = maxDistance;
            foreach (Collider mine in own)
            {
                AxisBox box = mine.InternalWorldBox();
                Vector3 half = (box.max - box.min) * 0.5f;
                Vector3 origin = box.center;
                foreach (Collider other in others)
                {
                    AxisBox otherBox = other.InternalWorldBox();
                    if (box.Overlaps(otherBox)) continue;
                    if (!otherBox.Grow(half).Raycast(origin, dir, best, out float distance, out Vector3 normal)) continue;
                    if (hit && distance >= best) continue;
                    hit = true;
                    best = distance;
                    // The point on the other box's face where the swept box meets it.
                    Vector3 centre = origin + dir * distance;
                    Vector3 point = Vector3.Max(otherBox.min, Vector3.Min(otherBox.max, centre));
                    hitInfo = new RaycastHit(other, point, normal, distance);
                }
            }
            return hit;
        }
    }
}
