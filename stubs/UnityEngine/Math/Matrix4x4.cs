// Stand-in for Unity's Matrix4x4: a 4x4 float matrix acting on column vectors (mRC = row R, column C), written from the callers.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A 4x4 float matrix kept as sixteen private fields, unlike Unity, whose m00 to m33 are
    /// public. The TRS, SetColumn, inverse and multiply operations work on a flat row-by-row array
    /// and rebuild the struct from it; SetColumn rebuilds the struct in place.
    /// </summary>
    public struct Matrix4x4
    {
        float m00, m01, m02, m03;
        float m10, m11, m12, m13;
        float m20, m21, m22, m23;
        float m30, m31, m32, m33;

        public static Matrix4x4 identity => Scale(new Vector3(1f, 1f, 1f));

        public static Matrix4x4 Scale(Vector3 s) => new Matrix4x4 { m00 = s.x, m11 = s.y, m22 = s.z, m33 = 1f };

        /// <summary>Scales by s, then rotates by q, then moves by t.</summary>
        public static Matrix4x4 TRS(Vector3 t, Quaternion q, Vector3 s)
        {
            Vector3 ax = q * new Vector3(s.x, 0f, 0f), ay = q * new Vector3(0f, s.y, 0f), az = q * new Vector3(0f, 0f, s.z);
            Matrix4x4 m = new Matrix4x4();
            m.SetColumn(0, new Vector4(ax.x, ax.y, ax.z, 0f));
            m.SetColumn(1, new Vector4(ay.x, ay.y, ay.z, 0f));
            m.SetColumn(2, new Vector4(az.x, az.y, az.z, 0f));
            m.SetColumn(3, new Vector4(t.x, t.y, t.z, 1f));
            return m;
        }

        public void SetColumn(int index, Vector4 column)
        {
            float[] a = ToArray();
            a[index] = column.x; a[4 + index] = column.y; a[8 + index] = column.z; a[12 + index] = column.w;
            this = FromArray(a);
        }

        // Row by row: a[4 * row + column].
        float[] ToArray() => new[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };

        static Matrix4x4 FromArray(float[] a) => new Matrix4x4
        {
            m00 = a[0], m01 = a[1], m02 = a[2], m03 = a[3],
            m10 = a[4], m11 = a[5], m12 = a[6], m13 = a[7],
            m20 = a[8], m21 = a[9], m22 = a[10], m23 = a[11],
            m30 = a[12], m31 = a[13], m32 = a[14], m33 = a[15],
        };

        /// <summary>By Gauss-Jordan elimination; all zeros when the matrix has no inverse.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                double[,] m = new double[4, 8];
                float[] a = ToArray();
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++) m[r, c] = a[4 * r + c];
                    m[r, 4 + r] = 1.0;
                }
                for (int c = 0; c < 4; c++)
                {
                    int pivot = c;
                    for (int r = c + 1; r < 4; r++)
                        if (Math.Abs(m[r, c]) > Math.Abs(m[pivot, c])) pivot = r;
                    if (m[pivot, c] == 0.0) return new Matrix4x4();
                    for (int k = 0; k < 8; k++) { double swap = m[c, k]; m[c, k] = m[pivot, k]; m[pivot, k] = swap; }
                    double p = m[c, c];
                    for (int k = 0; k < 8; k++) m[c, k] /= p;
                    for (int r = 0; r < 4; r++)
                    {
                        if (r == c || m[r, c] == 0.0) continue;
                        double f = m[r, c];
                        for (int k = 0; k < 8; k++) m[r, k] -= f * m[c, k];
                    }
                }
                float[] result = new float[16];
                for (int r = 0; r < 4; r++)
                    for (int c = 0; c < 4; c++) result[4 * r + c] = (float)m[r, 4 + c];
                return FromArray(result);
            }
        }

        /// <summary>The point moved by the matrix's first three rows (no perspective divide).</summary>
        public Vector3 MultiplyPoint3x4(Vector3 p)
            => new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);

        /// <summary>a applied after b.</summary>
        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            float[] x = a.ToArray(), y = b.ToArray(), result = new float[16];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    for (int k = 0; k < 4; k++) result[4 * r + c] += x[4 * r + k] * y[4 * k + c];
            return FromArray(result);
        }

        public static Vector4 operator *(Matrix4x4 m, Vector4 v)
            => new Vector4(
                m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
                m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
                m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
                m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
    }
}
