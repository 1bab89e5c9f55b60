// Stand-in for Unity's Rigidbody: SweepTest sweeps its collider boxes; detectCollisions is kept. Physics does not move it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePositionZ = 4,
        FreezeRotationX = 8,
        FreezeRotationY = 16,
        FreezeRotationZ = 32,
        FreezeAll = 63,
    }

    public class Rigidbody : Component
    {
        // Nothing moves a body, so gravity and constraints are not kept.
        public bool useGravity { set { } }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { set { } }

        /// <summary>Sweeps this body's solid collider boxes along the direction; the nearest
        /// other solid box met within maxDistance is the hit. Boxes it already overlaps are not hit.</summary>
        public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return false;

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
                    if (!otherBox.Grow(half).Raycast(origin, dir, best, out float distance)) continue;
                    if (hit && distance >= best) continue;
                    hit = true;
                    best = distance;
                    // The point on the other box's face where the swept box meets it.
                    Vector3 centre = origin + dir * distance;
                    Vector3 point = Vector3.Max(otherBox.min, Vector3.Min(otherBox.max, centre));
                    hitInfo = new RaycastHit(other, point, distance);
                }
            }
            return hit;
        }
    }
}
