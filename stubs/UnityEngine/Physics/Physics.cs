// Stand-in for Unity's Physics: raycasts against axis-aligned collider boxes, trigger and collision messages on overlap changes.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Raycasts here test each live collider's world axis-aligned box, with rotation ignored,
    /// unlike Unity, which tests the collider's real shape. Contacts are found by box overlap once
    /// per fixed step. Only enter messages and trigger exits are sent; this stub sends no
    /// OnTriggerStay, OnCollisionStay or OnCollisionExit, all of which Unity sends.
    /// </summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return false;

            bool hit = false;
            float best = maxDistance;
            foreach (Object found in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = found as Collider;
                if (c == null || !c.InternalIsLive()) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!c.InternalWorldBox().Raycast(origin, dir, best, out float distance)) continue;
                if (hit && distance >= best) continue;
                hit = true;
                best = distance;
                hitInfo = new RaycastHit(c, origin + dir * distance, distance);
            }
            return hit;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // ---- contacts, run once per fixed step by the player loop ----

        sealed class Contact
        {
            public Collider a, b;
            public bool trigger;
        }

        static readonly List<Contact> s_Contacts = new List<Contact>();

        static bool HasBody(Collider c)
        {
            return c.attachedRigidbody != null || c is CharacterController;
        }

        static bool Takes(Collider c)
        {
            if (!c.InternalIsLive()) return false;
            Rigidbody body = c.attachedRigidbody;
            return body == null || body.detectCollisions;
        }

        internal static bool InternalIsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
                if (t == root) return true;
            return false;
        }

        /// <summary>Sends OnTriggerEnter/OnTriggerExit and OnCollisionEnter to both objects when
        /// two boxes start or stop overlapping. A collider that is destroyed, disabled or
        /// deactivated just loses its contacts (no exit message, as in Unity).</summary>
        internal static void InternalFixedStep()
        {
            var colliders = new List<Collider>();
            foreach (Object found in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = found as Collider;
                if (c != null && Takes(c)) colliders.Add(c);
            }
            var boxes = new AxisBox[colliders.Count];
            for (int i = 0; i < colliders.Count; i++) boxes[i] = colliders[i].InternalWorldBox();

            // Pairs that may touch, keyed by the two colliders.
            var overlapping = new List<Contact>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? !(HasBody(a) || HasBody(b)) : (ra == null && rb == null)) continue;
                    if (!boxes[i].Overlaps(boxes[j])) continue;
                    overlapping.Add(new Contact { a = a, b = b, trigger = trigger });
                }
            }

            // Ended contacts: both still live and apart sends exit; otherwise the contact is dropped.
            var previous = new List<Contact>(s_Contacts);
            s_Contacts.Clear();
            foreach (Contact old in previous)
            {
                Contact now = Find(overlapping, old.a, old.b);
                if (now != null && now.trigger == old.trigger)
                {
                    s_Contacts.Add(old);
                    overlapping.Remove(now);
                    continue;
                }
                // Only trigger contacts get an exit message; an ended collision contact is dropped
                // without one, unlike Unity, which sends OnCollisionExit.
                if (old.trigger && Takes(old.a) && Takes(old.b))
                {
                    Send(old.a, "OnTriggerExit", old.b);
                    Send(old.b, "OnTriggerExit", old.a);
                }
            }

            foreach (Contact started in overlapping)
            {
                s_Contacts.Add(started);
                if (started.trigger)
                {
                    Send(started.a, "OnTriggerEnter", started.b);
                    Send(started.b, "OnTriggerEnter", started.a);
                }
                else
                {
                    Send(started.a, "OnCollisionEnter", MakeCollision(started.a, started.b));
                    Send(started.b, "OnCollisionEnter", MakeCollision(started.b, started.a));
                }
            }
        }

        static Contact Find(List<Contact> list, Collider a, Collider b)
        {
            foreach (Contact c in list)
                if ((ReferenceEquals(c.a, a) && ReferenceEquals(c.b, b)) || (ReferenceEquals(c.a, b) && ReferenceEquals(c.b, a)))
                    return c;
            return null;
        }

        static void Send(Collider receiver, string message, object arg)
        {
            if (receiver == null || receiver.gameObject == null) return;
            receiver.gameObject.InternalSendMessage(message, arg);
        }

        /// <summary>The collision as the owner of `self` sees it: the normal points from the
        /// other box towards self along the axis of least overlap.</summary>
        static Collision MakeCollision(Collider self, Collider other)
        {
            AxisBox a = self.InternalWorldBox(), b = other.InternalWorldBox();
            Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
            Vector3 depth = hi - lo;
            int axis = 0;
            for (int i = 1; i < 3; i++)
                if (AxisBox.Get(depth, i) < AxisBox.Get(depth, axis)) axis = i;
            float sign = AxisBox.Get(a.center, axis) >= AxisBox.Get(b.center, axis) ? 1f : -1f;
            var contact = new ContactPoint(AxisBox.Axis(axis, sign), self, other);
            return new Collision(other, new[] { contact });
        }
    }

    public struct RaycastHit
    {
        Collider m_Collider;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            m_Collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Vector3 point { get; }
        public float distance { get; }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 normal, Collider thisCollider, Collider otherCollider)
        {
            this.normal = normal;
            this.thisCollider = thisCollider;
            this.otherCollider = otherCollider;
        }

        public Vector3 normal { get; }
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
    }

    public class Collision
    {
        internal Collision(Collider other, ContactPoint[] contacts)
        {
            collider = other;
            this.contacts = contacts;
        }

        public Collider collider { get; }
        public ContactPoint[] contacts { get; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }
}
