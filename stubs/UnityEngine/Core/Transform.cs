// Stand-in for Unity's Transform: plain hierarchy math (world = parent matrix * local), written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition = new Vector3(0, 0, 0);
        Quaternion m_LocalRotation = new Quaternion(0, 0, 0, 1);
        Vector3 m_LocalScale = new Vector3(1, 1, 1);

        protected Transform() { }

        // ---- local ----
        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = TMath.Normalize(value); } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles
        {
            get { return TMath.ToEuler(m_LocalRotation); }
            set { localRotation = TMath.Euler(value); }
        }

        // ---- world ----
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : TMath.Mul(m_Parent.rotation, m_LocalRotation); }
            set { localRotation = m_Parent == null ? value : TMath.Mul(TMath.Inverse(m_Parent.rotation), value); }
        }
        public Vector3 eulerAngles
        {
            get { return TMath.ToEuler(rotation); }
            set { rotation = TMath.Euler(value); }
        }
        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : TMath.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 forward
        {
            get { return TMath.Rotate(rotation, new Vector3(0, 0, 1)); }
            set { rotation = TMath.LookRotation(value, new Vector3(0, 1, 0)); }
        }
        public Vector3 right { get { return TMath.Rotate(rotation, new Vector3(1, 0, 0)); } }
        public Vector3 up { get { return TMath.Rotate(rotation, new Vector3(0, 1, 0)); } }

        internal Affine LocalToWorld
        {
            get
            {
                Affine local = Affine.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? local : m_Parent.LocalToWorld * local;
            }
        }
        public Matrix4x4 localToWorldMatrix { get { return LocalToWorld.ToMatrix(); } }
        public Matrix4x4 worldToLocalMatrix { get { return LocalToWorld.Inverse().ToMatrix(); } }

        public Vector3 TransformPoint(Vector3 p) { return LocalToWorld.MultiplyPoint(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return LocalToWorld.Inverse().MultiplyPoint(p); }
        public Vector3 TransformDirection(Vector3 d) { return TMath.Rotate(rotation, d); }
        public Vector3 InverseTransformDirection(Vector3 d) { return TMath.Rotate(TMath.Inverse(rotation), d); }
        public Vector3 TransformVector(Vector3 v) { return LocalToWorld.MultiplyVector(v); }
        public Vector3 InverseTransformVector(Vector3 v) { return LocalToWorld.Inverse().MultiplyVector(v); }

        // ---- movement ----
        public void Translate(Vector3 translation) { position = TMath.Add(position, TransformDirection(translation)); }

        public void Rotate(Vector3 eulerAngles) { localRotation = TMath.Mul(m_LocalRotation, TMath.Euler(eulerAngles)); }
        public void Rotate(Vector3 axis, float angle) { localRotation = TMath.Mul(m_LocalRotation, TMath.AngleAxis(angle, axis)); }

        public void LookAt(Transform target) { LookAt(target.position, new Vector3(0, 1, 0)); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, new Vector3(0, 1, 0)); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 p = position;
            Vector3 dir = new Vector3(worldPosition.x - p.x, worldPosition.y - p.y, worldPosition.z - p.z);
            if (TMath.Dot(dir, dir) < 1e-12f) return;
            rotation = TMath.LookRotation(dir, worldUp);
        }

        // ---- hierarchy ----
        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == m_Parent) return;
            for (Transform t = newParent; t != null; t = t.m_Parent)
                if (t == this) { Debug.LogError("Can't set the parent: the new parent is a child of this transform."); return; }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = newParent;
            if (newParent != null) newParent.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? new Vector3(1, 1, 1) : newParent.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            gameObject.RefreshActivation();
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Transform root
        {
            get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; }
        }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.m_Children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
    }

    // Plain rotation/matrix math for Transform on the value types' fields.
    internal static class TMath
    {
        const float Deg = (float)(Math.PI / 180.0);

        internal static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        internal static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        internal static Vector3 Normalized(Vector3 v)
        {
            float m = (float)Math.Sqrt(Dot(v, v));
            return m > 1e-5f ? new Vector3(v.x / m, v.y / m, v.z / m) : new Vector3(0, 0, 0);
        }

        internal static Quaternion Mul(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        internal static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n == 0) return new Quaternion(0, 0, 0, 1);
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }
        internal static Quaternion Normalize(Quaternion q)
        {
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (n < 1e-6f) return new Quaternion(0, 0, 0, 1);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            float[,] m = ToMatrix(q);
            return new Vector3(m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z,
                               m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z,
                               m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z);
        }
        internal static float[,] ToMatrix(Quaternion q)
        {
            float x = q.x, y = q.y, z = q.z, w = q.w;
            return new float[3, 3] {
                { 1 - 2 * (y * y + z * z), 2 * (x * y - w * z), 2 * (x * z + w * y) },
                { 2 * (x * y + w * z), 1 - 2 * (x * x + z * z), 2 * (y * z - w * x) },
                { 2 * (x * z - w * y), 2 * (y * z + w * x), 1 - 2 * (x * x + y * y) } };
        }
        internal static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = Normalized(axis);
            float h = angle * Deg * 0.5f, s = (float)Math.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
        }
        // Unity order: z, then x, then y.
        internal static Quaternion Euler(Vector3 e)
        {
            return Mul(AngleAxis(e.y, new Vector3(0, 1, 0)), Mul(AngleAxis(e.x, new Vector3(1, 0, 0)), AngleAxis(e.z, new Vector3(0, 0, 1))));
        }
        internal static Vector3 ToEuler(Quaternion q)
        {
            float[,] m = ToMatrix(Normalize(q));
            float sx = Math.Max(-1f, Math.Min(1f, -m[1, 2]));
            float x = (float)Math.Asin(sx), y, z;
            if (Math.Abs(sx) < 0.99999f)
            {
                y = (float)Math.Atan2(m[0, 2], m[2, 2]);
                z = (float)Math.Atan2(m[1, 0], m[1, 1]);
            }
            else
            {
                y = (float)Math.Atan2(-m[2, 0], m[0, 0]);
                z = 0;
            }
            return new Vector3(Wrap(x / Deg), Wrap(y / Deg), Wrap(z / Deg));
        }
        static float Wrap(float a) { a %= 360f; if (a < 0) a += 360f; return a; }

        internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 f = Normalized(forward);
            if (Dot(f, f) == 0) return new Quaternion(0, 0, 0, 1);
            Vector3 r = Normalized(Cross(up, f));
            if (Dot(r, r) == 0) r = Normalized(Cross(Math.Abs(f.x) < 0.9f ? new Vector3(1, 0, 0) : new Vector3(0, 0, 1), f));
            Vector3 u = Cross(f, r);
            // columns r, u, f
            float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
            float trace = m00 + m11 + m22;
            if (trace > 0)
            {
                float s = (float)Math.Sqrt(trace + 1) * 2;
                return Normalize(new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s));
            }
            if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
                return Normalize(new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s));
            }
            if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
                return Normalize(new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s));
            }
            float t = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
            return Normalize(new Quaternion((m02 + m20) / t, (m12 + m21) / t, 0.25f * t, (m10 - m01) / t));
        }
    }

    // A 3x4 affine matrix (rotation/scale part and translation column).
    internal struct Affine
    {
        float[] m; // row-major 3x4

        internal static Affine TRS(Vector3 t, Quaternion r, Vector3 s)
        {
            float[,] R = TMath.ToMatrix(r);
            var a = new Affine { m = new float[12] };
            float[] sc = { s.x, s.y, s.z };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++) a.m[i * 4 + j] = R[i, j] * sc[j];
            a.m[3] = t.x; a.m[7] = t.y; a.m[11] = t.z;
            return a;
        }

        public static Affine operator *(Affine a, Affine b)
        {
            var c = new Affine { m = new float[12] };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 4; j++)
                {
                    float v = j == 3 ? a.m[i * 4 + 3] : 0;
                    for (int k = 0; k < 3; k++) v += a.m[i * 4 + k] * b.m[k * 4 + j];
                    c.m[i * 4 + j] = v;
                }
            return c;
        }

        internal Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(m[0] * v.x + m[1] * v.y + m[2] * v.z, m[4] * v.x + m[5] * v.y + m[6] * v.z, m[8] * v.x + m[9] * v.y + m[10] * v.z);
        }
        internal Vector3 MultiplyPoint(Vector3 p)
        {
            Vector3 v = MultiplyVector(p);
            return new Vector3(v.x + m[3], v.y + m[7], v.z + m[11]);
        }

        internal Affine Inverse()
        {
            float a = m[0], b = m[1], c = m[2], d = m[4], e = m[5], f = m[6], g = m[8], h = m[9], i = m[10];
            float A = e * i - f * h, B = -(d * i - f * g), C = d * h - e * g;
            float det = a * A + b * B + c * C;
            var r = new Affine { m = new float[12] };
            if (Math.Abs(det) < 1e-20f) return r;
            float inv = 1f / det;
            r.m[0] = A * inv; r.m[1] = -(b * i - c * h) * inv; r.m[2] = (b * f - c * e) * inv;
            r.m[4] = B * inv; r.m[5] = (a * i - c * g) * inv; r.m[6] = -(a * f - c * d) * inv;
            r.m[8] = C * inv; r.m[9] = -(a * h - b * g) * inv; r.m[10] = (a * e - b * d) * inv;
            Vector3 t = r.MultiplyVector(new Vector3(m[3], m[7], m[11]));
            r.m[3] = -t.x; r.m[7] = -t.y; r.m[11] = -t.z;
            return r;
        }

        internal Matrix4x4 ToMatrix()
        {
            var mat = new Matrix4x4();
            for (int j = 0; j < 4; j++)
                mat.SetColumn(j, new Vector4(m[j], m[4 + j], m[8 + j], j == 3 ? 1 : 0));
            return mat;
        }
    }
}
