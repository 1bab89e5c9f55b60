/*
 * Stores a hex-grid position as axial q and r, with value equality and hashing so coordinates can
 * be compared and used as keys. It also converts to and from cube form and computes the hex
 * distance between two cells.
 */
using System;
using UnityEngine;

namespace DalreDex.BattleSystem.Grid
{
    [Serializable]
    public class AxialCoordinate
    {
        [SerializeField]
        private int m_Q;
        [SerializeField]
        private int m_R;

        public AxialCoordinate() { }
        public AxialCoordinate(int a_Q, int a_R)
        {
            this.q = a_Q;
            this.r = a_R;
        }

        /// <summary>
        /// q and r are mutable while equality and hashing use them, so a coordinate must not be
        /// changed while it is a dictionary key or inside a hash set.
        /// </summary>
        public int q { get { return m_Q; } set { m_Q = value; } }
        public int r { get { return m_R; } set { m_R = value; } }

        public Vector3 ToCubeCoordinate()
        {
            float x = this.q;
            float z = this.r;

            // Cube form puts q in x and r in z and sets y so the three add up to zero; (2,-1)
            // becomes (2,-1,-1).
            return new Vector3(x, -x-z, z);
        }

        public static AxialCoordinate FromCubeCoordinate(Vector3 a_CubeCoordinate)
        {
            // The int casts truncate toward zero, so -0.6 becomes 0 rather than -1, and y is
            // ignored.
            return new AxialCoordinate((int)a_CubeCoordinate.x, (int)a_CubeCoordinate.z);
        }

        public static float Distance(AxialCoordinate a_Coord1, AxialCoordinate a_Coord2)
        {
            // Hex distance is half the sum of |dq|, |dr| and |dq+dr|; from (0,0) to (2,-1) that is
            // (2+1+1)/2 = 2.
            return (Math.Abs(a_Coord1.q - a_Coord2.q) + Math.Abs(a_Coord1.r - a_Coord2.r) + Math.Abs(a_Coord1.q + a_Coord1.r - a_Coord2.q - a_Coord2.r)) / 2f;
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;
            AxialCoordinate other = obj as AxialCoordinate;
            // The cast makes this call the custom == operator, which checks for null without
            // recursing into Equals.
            if (other == (AxialCoordinate)null) return false;
            if (other.q != q) return false;
            if (other.r != r) return false;
            return true;
        }

        public override int GetHashCode()
        {
            int seed = 17;
            // For (1,2) the hash is (17*23+1)*23+2 = 9018.
            seed = seed * 23 + q;
            seed = seed * 23 + r;
            return seed;
        }

        public override string ToString()
        {
            return string.Format("[AxialCoordinate: q={0}, r={1}]", q, r);
        }

        public static bool operator ==(AxialCoordinate lhs, AxialCoordinate rhs)
        {
            // The object casts compare references, which keeps these null checks from calling this
            // operator again.
            if ((object)lhs == null && (object)rhs == null)
                return true;
            if ((object)lhs == null || (object)rhs == null)
                return false;
            return lhs.Equals(rhs);
        }

        public static bool operator !=(AxialCoordinate lhs, AxialCoordinate rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Both operands must be non-null, because their q and r are read directly.
        /// </summary>
        public static AxialCoordinate operator +(AxialCoordinate lhs, AxialCoordinate rhs)
        {
            return new AxialCoordinate(lhs.q + rhs.q, lhs.r + rhs.r);
        }

        public static AxialCoordinate operator -(AxialCoordinate lhs, AxialCoordinate rhs)
        {
            return new AxialCoordinate(lhs.q - rhs.q, lhs.r - rhs.r);
        }
    }

}
