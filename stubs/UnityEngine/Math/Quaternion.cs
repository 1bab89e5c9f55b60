// Stand-in for Unity's Quaternion: unit quaternions as rotations, written from the callers and Unity's documented conventions.
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>angle degrees about axis.</summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            if (n.sqrMagnitude == 0f) return identity;
            double half = angle * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        /// <summary>Turns z degrees about the z axis, then x about the x axis, then y about the y axis.</summary>
        public static Quaternion Euler(float x, float y, float z)
            => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

        public static Quaternion Euler(Vector3 angles) => Euler(angles.x, angles.y, angles.z);

        /// <summary>The rotation that turns the z axis onto forward with the y axis leaning up;
        /// identity for a zero forward. Looking straight up or down, z just tips over onto
        /// forward.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            if (f.sqrMagnitude == 0f) return identity;
            Vector3 side = Vector3.Cross(Vector3.up, f);
            if (side.sqrMagnitude < 1e-12f) return AngleAxis(90f, Vector3.Cross(Vector3.forward, f));
            side = side.normalized;
            return FromAxes(side, Vector3.Cross(f, side), f);
        }

        /// <summary>The rotation taking the x, y and z axes onto the given orthonormal axes.</summary>
        static Quaternion FromAxes(Vector3 ax, Vector3 ay, Vector3 az)
        {
            // The rotation matrix has the axes as its columns; pick the largest of 4w², 4x², 4y², 4z²
            // to divide by, so the square root is taken of a value well away from zero.
            float trace = ax.x + ay.y + az.z;
            Quaternion q;
            if (trace > 0f)
            {
                float s = 2f * (float)Math.Sqrt(1f + trace); // 4w
                q = new Quaternion((ay.z - az.y) / s, (az.x - ax.z) / s, (ax.y - ay.x) / s, s / 4f);
            }
            else if (ax.x >= ay.y && ax.x >= az.z)
            {
                float s = 2f * (float)Math.Sqrt(1f + ax.x - ay.y - az.z); // 4x
                q = new Quaternion(s / 4f, (ay.x + ax.y) / s, (az.x + ax.z) / s, (ay.z - az.y) / s);
            }
            else if (ay.y >= az.z)
            {
                float s = 2f * (float)Math.Sqrt(1f + ay.y - ax.x - az.z); // 4y
                q = new Quaternion((ay.x + ax.y) / s, s / 4f, (az.y + ay.z) / s, (az.x - ax.z) / s);
            }
            else
            {
                float s = 2f * (float)Math.Sqrt(1f + az.z - ax.x - ay.y); // 4z
                q = new Quaternion((az.x + ax.z) / s, (az.y + ay.z) / s, s / 4f, (ax.y - ay.x) / s);
            }
            return Normalize(q);
        }

        /// <summary>The opposite rotation (the conjugate over the squared length).</summary>
        public static Quaternion Inverse(Quaternion q)
        {
            float lengthSq = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (lengthSq == 0f) return q;
            return new Quaternion(-q.x / lengthSq, -q.y / lengthSq, -q.z / lengthSq, q.w / lengthSq);
        }

        /// <summary>Scaled to length 1; identity for a zero quaternion.</summary>
        public static Quaternion Normalize(Quaternion q)
        {
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (length == 0f) return identity;
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        /// <summary>b first, then a.</summary>
        public static Quaternion operator *(Quaternion a, Quaternion b)
            => new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        /// <summary>The point turned by the rotation: v + 2w (u x v) + 2 u x (u x v), u = (x, y, z).</summary>
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }
}
