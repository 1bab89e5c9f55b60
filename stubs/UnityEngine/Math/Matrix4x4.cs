// Stand-in for Unity's Matrix4x4: a plain 4x4 float matrix (column vectors, m[row, column]) written from Unity's documented behaviour.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
        {
            m00 = column0.x; m01 = column1.x; m02 = column2.x; m03 = column3.x;
            m10 = column0.y; m11 = column1.y; m12 = column2.y; m13 = column3.y;
            m20 = column0.z; m21 = column1.z; m22 = column2.z; m23 = column3.z;
            m30 = column0.w; m31 = column1.w; m32 = column2.w; m33 = column3.w;
        }

        public float this[int row, int column]
        {
            get => this[row + column * 4];
            set => this[row + column * 4] = value;
        }

        /// <summary>Elements in column-major order (index = row + column * 4).</summary>
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00;
                    case 1: return m10;
                    case 2: return m20;
                    case 3: return m30;
                    case 4: return m01;
                    case 5: return m11;
                    case 6: return m21;
                    case 7: return m31;
                    case 8: return m02;
                    case 9: return m12;
                    case 10: return m22;
                    case 11: return m32;
                    case 12: return m03;
                    case 13: return m13;
                    case 14: return m23;
                    case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break;
                    case 1: m10 = value; break;
                    case 2: m20 = value; break;
                    case 3: m30 = value; break;
                    case 4: m01 = value; break;
                    case 5: m11 = value; break;
                    case 6: m21 = value; break;
                    case 7: m31 = value; break;
                    case 8: m02 = value; break;
                    case 9: m12 = value; break;
                    case 10: m22 = value; break;
                    case 11: m32 = value; break;
                    case 12: m03 = value; break;
                    case 13: m13 = value; break;
                    case 14: m23 = value; break;
                    case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public static Matrix4x4 zero => new Matrix4x4();

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f; m.m11 = 1f; m.m22 = 1f; m.m33 = 1f;
                return m;
            }
        }

        public bool isIdentity => this == identity;

        public Vector4 GetColumn(int index) => new Vector4(this[0, index], this[1, index], this[2, index], this[3, index]);
        public Vector4 GetRow(int index) => new Vector4(this[index, 0], this[index, 1], this[index, 2], this[index, 3]);

        public void SetColumn(int index, Vector4 column)
        {
            this[0, index] = column.x; this[1, index] = column.y; this[2, index] = column.z; this[3, index] = column.w;
        }

        public void SetRow(int index, Vector4 row)
        {
            this[index, 0] = row.x; this[index, 1] = row.y; this[index, 2] = row.z; this[index, 3] = row.w;
        }

        // ---- construction ---------------------------------------------------------------------

        public static Matrix4x4 Translate(Vector3 vector)
        {
            Matrix4x4 m = identity;
            m.m03 = vector.x; m.m13 = vector.y; m.m23 = vector.z;
            return m;
        }

        public static Matrix4x4 Scale(Vector3 vector)
        {
            Matrix4x4 m = new Matrix4x4();
            m.m00 = vector.x; m.m11 = vector.y; m.m22 = vector.z; m.m33 = 1f;
            return m;
        }

        public static Matrix4x4 Rotate(Quaternion q)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = 1f - (yy + zz); m.m01 = xy - wz; m.m02 = xz + wy;
            m.m10 = xy + wz; m.m11 = 1f - (xx + zz); m.m12 = yz - wx;
            m.m20 = xz - wy; m.m21 = yz + wx; m.m22 = 1f - (xx + yy);
            m.m33 = 1f;
            return m;
        }

        /// <summary>Translation * Rotation * Scale.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Matrix4x4 m = Rotate(q);
            m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
            m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
            m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
            m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
            return m;
        }

        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

        /// <summary>Orthographic projection (OpenGL convention: depth maps to -1..1).</summary>
        public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            Matrix4x4 m = identity;
            m.m00 = 2f / (right - left);
            m.m11 = 2f / (top - bottom);
            m.m22 = -2f / (zFar - zNear);
            m.m03 = -(right + left) / (right - left);
            m.m13 = -(top + bottom) / (top - bottom);
            m.m23 = -(zFar + zNear) / (zFar - zNear);
            return m;
        }

        /// <summary>Perspective projection (OpenGL convention), fov is the vertical angle in degrees.</summary>
        public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
        {
            float cot = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
            float depth = zNear - zFar;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = cot / aspect;
            m.m11 = cot;
            m.m22 = (zFar + zNear) / depth;
            m.m23 = 2f * zFar * zNear / depth;
            m.m32 = -1f;
            return m;
        }

        // ---- properties ---------------------------------------------------------------------------

        public Matrix4x4 transpose
        {
            get
            {
                Matrix4x4 t = new Matrix4x4();
                for (int r = 0; r < 4; r++)
                    for (int c = 0; c < 4; c++)
                        t[r, c] = this[c, r];
                return t;
            }
        }

        public float determinant => Determinant(this);

        public static float Determinant(Matrix4x4 m)
        {
            double a0 = (double)m.m00 * m.m11 - (double)m.m01 * m.m10;
            double a1 = (double)m.m00 * m.m12 - (double)m.m02 * m.m10;
            double a2 = (double)m.m00 * m.m13 - (double)m.m03 * m.m10;
            double a3 = (double)m.m01 * m.m12 - (double)m.m02 * m.m11;
            double a4 = (double)m.m01 * m.m13 - (double)m.m03 * m.m11;
            double a5 = (double)m.m02 * m.m13 - (double)m.m03 * m.m12;
            double b0 = (double)m.m20 * m.m31 - (double)m.m21 * m.m30;
            double b1 = (double)m.m20 * m.m32 - (double)m.m22 * m.m30;
            double b2 = (double)m.m20 * m.m33 - (double)m.m23 * m.m30;
            double b3 = (double)m.m21 * m.m32 - (double)m.m22 * m.m31;
            double b4 = (double)m.m21 * m.m33 - (double)m.m23 * m.m31;
            double b5 = (double)m.m22 * m.m33 - (double)m.m23 * m.m32;
            return (float)(a0 * b5 - a1 * b4 + a2 * b3 + a3 * b2 - a4 * b1 + a5 * b0);
        }

        /// <summary>The inverse matrix; a singular matrix gives the zero matrix.</summary>
        public Matrix4x4 inverse => Inverse(this);

        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            double a0 = (double)m.m00 * m.m11 - (double)m.m01 * m.m10;
            double a1 = (double)m.m00 * m.m12 - (double)m.m02 * m.m10;
            double a2 = (double)m.m00 * m.m13 - (double)m.m03 * m.m10;
            double a3 = (double)m.m01 * m.m12 - (double)m.m02 * m.m11;
            double a4 = (double)m.m01 * m.m13 - (double)m.m03 * m.m11;
            double a5 = (double)m.m02 * m.m13 - (double)m.m03 * m.m12;
            double b0 = (double)m.m20 * m.m31 - (double)m.m21 * m.m30;
            double b1 = (double)m.m20 * m.m32 - (double)m.m22 * m.m30;
            double b2 = (double)m.m20 * m.m33 - (double)m.m23 * m.m30;
            double b3 = (double)m.m21 * m.m32 - (double)m.m22 * m.m31;
            double b4 = (double)m.m21 * m.m33 - (double)m.m23 * m.m31;
            double b5 = (double)m.m22 * m.m33 - (double)m.m23 * m.m32;
            double det = a0 * b5 - a1 * b4 + a2 * b3 + a3 * b2 - a4 * b1 + a5 * b0;
            if (det == 0.0)
                return zero;
            double inv = 1.0 / det;

            Matrix4x4 r = new Matrix4x4();
            r.m00 = (float)((m.m11 * b5 - m.m12 * b4 + m.m13 * b3) * inv);
            r.m01 = (float)((-m.m01 * b5 + m.m02 * b4 - m.m03 * b3) * inv);
            r.m02 = (float)((m.m31 * a5 - m.m32 * a4 + m.m33 * a3) * inv);
            r.m03 = (float)((-m.m21 * a5 + m.m22 * a4 - m.m23 * a3) * inv);
            r.m10 = (float)((-m.m10 * b5 + m.m12 * b2 - m.m13 * b1) * inv);
            r.m11 = (float)((m.m00 * b5 - m.m02 * b2 + m.m03 * b1) * inv);
            r.m12 = (float)((-m.m30 * a5 + m.m32 * a2 - m.m33 * a1) * inv);
            r.m13 = (float)((m.m20 * a5 - m.m22 * a2 + m.m23 * a1) * inv);
            r.m20 = (float)((m.m10 * b4 - m.m11 * b2 + m.m13 * b0) * inv);
            r.m21 = (float)((-m.m00 * b4 + m.m01 * b2 - m.m03 * b0) * inv);
            r.m22 = (float)((m.m30 * a4 - m.m31 * a2 + m.m33 * a0) * inv);
            r.m23 = (float)((-m.m20 * a4 + m.m21 * a2 - m.m23 * a0) * inv);
            r.m30 = (float)((-m.m10 * b3 + m.m11 * b1 - m.m12 * b0) * inv);
            r.m31 = (float)((m.m00 * b3 - m.m01 * b1 + m.m02 * b0) * inv);
            r.m32 = (float)((-m.m30 * a3 + m.m31 * a1 - m.m32 * a0) * inv);
            r.m33 = (float)((m.m20 * a3 - m.m21 * a1 + m.m22 * a0) * inv);
            return r;
        }

        /// <summary>Rotation part of a TRS matrix.</summary>
        public Quaternion rotation => Quaternion.FromMatrix(this);

        /// <summary>Scale part of a TRS matrix (the lengths of the first three columns).</summary>
        public Vector3 lossyScale
            => new Vector3(new Vector3(m00, m10, m20).magnitude, new Vector3(m01, m11, m21).magnitude, new Vector3(m02, m12, m22).magnitude);

        // ---- transforming -------------------------------------------------------------------------

        /// <summary>Transforms a position, with the projective divide.</summary>
        public Vector3 MultiplyPoint(Vector3 point)
        {
            float x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
            float y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
            float z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
            float w = m30 * point.x + m31 * point.y + m32 * point.z + m33;
            w = 1f / w;
            return new Vector3(x * w, y * w, z * w);
        }

        /// <summary>Transforms a position by the affine part only (no projective divide).</summary>
        public Vector3 MultiplyPoint3x4(Vector3 point)
            => new Vector3(
                m00 * point.x + m01 * point.y + m02 * point.z + m03,
                m10 * point.x + m11 * point.y + m12 * point.z + m13,
                m20 * point.x + m21 * point.y + m22 * point.z + m23);

        /// <summary>Transforms a direction (no translation).</summary>
        public Vector3 MultiplyVector(Vector3 vector)
            => new Vector3(
                m00 * vector.x + m01 * vector.y + m02 * vector.z,
                m10 * vector.x + m11 * vector.y + m12 * vector.z,
                m20 * vector.x + m21 * vector.y + m22 * vector.z);

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int row = 0; row < 4; row++)
                for (int col = 0; col < 4; col++)
                    r[row, col] = lhs[row, 0] * rhs[0, col] + lhs[row, 1] * rhs[1, col]
                                + lhs[row, 2] * rhs[2, col] + lhs[row, 3] * rhs[3, col];
            return r;
        }

        public static Vector4 operator *(Matrix4x4 lhs, Vector4 v)
            => new Vector4(
                lhs.m00 * v.x + lhs.m01 * v.y + lhs.m02 * v.z + lhs.m03 * v.w,
                lhs.m10 * v.x + lhs.m11 * v.y + lhs.m12 * v.z + lhs.m13 * v.w,
                lhs.m20 * v.x + lhs.m21 * v.y + lhs.m22 * v.z + lhs.m23 * v.w,
                lhs.m30 * v.x + lhs.m31 * v.y + lhs.m32 * v.z + lhs.m33 * v.w);

        public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs)
            => lhs.GetColumn(0) == rhs.GetColumn(0) && lhs.GetColumn(1) == rhs.GetColumn(1)
            && lhs.GetColumn(2) == rhs.GetColumn(2) && lhs.GetColumn(3) == rhs.GetColumn(3);

        public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs) => !(lhs == rhs);

        public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);

        public bool Equals(Matrix4x4 other)
            => GetColumn(0).Equals(other.GetColumn(0)) && GetColumn(1).Equals(other.GetColumn(1))
            && GetColumn(2).Equals(other.GetColumn(2)) && GetColumn(3).Equals(other.GetColumn(3));

        public override int GetHashCode()
            => GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2)
             ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);

        public override string ToString() => ToString("F5");

        public string ToString(string format)
        {
            var sb = new System.Text.StringBuilder();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    if (c > 0) sb.Append('\t');
                    sb.Append(this[r, c].ToString(format, CultureInfo.InvariantCulture));
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }
}
