// Stand-in for Unity's CharacterController: a radius*2 x height x radius*2 box moved axis by axis, stopped by solid boxes.
using System.Collections.Generic;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2.0f;
        public Vector3 center = Vector3.zero;

        public bool isGrounded { get; private set; }

        internal override void InternalLocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = new Vector3(radius * 2f, height, radius * 2f);
        }

        /// <summary>Moves by the motion one axis at a time (x, z, then y); each axis stops at the
        /// first solid box in the way. Boxes it already overlaps do not block it.
        /// Sends OnControllerColliderHit for each box that stopped it; grounded when a box below
        /// stopped it. No collision flags are returned: the game does not read them.</summary>
        public void Move(Vector3 motion)
        {
            if (!InternalIsLive()) return;

            var blockers = new List<Collider>();
            foreach (Object found in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider other = found as Collider;
                if (other == null || other == this || other.isTrigger || !other.InternalIsLive()) continue;
                if (Physics.InternalIsUnder(other.transform, transform)) continue;
                blockers.Add(other);
            }

            AxisBox box = InternalWorldBox();
            Vector3 moved = Vector3.zero;
            var hits = new List<ControllerColliderHit>();
            bool grounded = false;
            int[] order = { 0, 2, 1 };
            foreach (int axis in order)
            {
                float step = AxisBox.Get(motion, axis);
                if (step == 0f) continue;
                Collider hitCollider = null;
                foreach (Collider other in blockers)
                {
                    AxisBox otherBox = other.InternalWorldBox();
                    if (box.Overlaps(otherBox)) continue;
                    // The boxes must overlap on the two other axes to meet along this one.
                    bool across = true;
                    for (int a = 0; a < 3; a++)
                    {
                        if (a == axis) continue;
                        if (!(AxisBox.Get(box.min, a) < AxisBox.Get(otherBox.max, a) && AxisBox.Get(otherBox.min, a) < AxisBox.Get(box.max, a)))
                            across = false;
                    }
                    if (!across) continue;
                    if (step > 0f)
                    {
                        float gap = AxisBox.Get(otherBox.min, axis) - AxisBox.Get(box.max, axis);
                        if (gap >= 0f && gap < step) { step = gap; hitCollider = other; }
                    }
                    else
                    {
                        float gap = AxisBox.Get(otherBox.max, axis) - AxisBox.Get(box.min, axis);
                        if (gap <= 0f && gap > step) { step = gap; hitCollider = other; }
                    }
                }
                Vector3 delta = AxisBox.Axis(axis, step);
                box = box.Offset(delta);
                moved += delta;
                if (hitCollider != null)
                {
                    float requested = AxisBox.Get(motion, axis);
                    Vector3 normal = AxisBox.Axis(axis, requested > 0f ? -1f : 1f);
                    if (axis == 1 && requested < 0f) grounded = true;
                    hits.Add(new ControllerColliderHit(hitCollider, normal));
                }
            }

            isGrounded = grounded;
            transform.position = transform.position + moved;
            foreach (ControllerColliderHit hit in hits)
            {
                if (this == null || gameObject == null) break;
                gameObject.InternalSendMessage("OnControllerColliderHit", hit);
            }
        }
    }

    public class ControllerColliderHit
    {
        readonly Collider m_Collider;

        internal ControllerColliderHit(Collider collider, Vector3 normal)
        {
            m_Collider = collider;
            this.normal = normal;
        }

        public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 normal { get; }
    }
}
