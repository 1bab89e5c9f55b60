/*
 * A mutable integer 2D vector that Unity serializes through its private fields, with value
 * equality, a hash built from both components, and component-wise addition and subtraction that
 * return new instances.
 */
using System;

namespace DalreDex.Core {
    [Serializable]
    public class IVector2 {
        public IVector2() { }

        public IVector2(int a_X, int a_Y) {
            m_X = a_X;
            m_Y = a_Y;
        }

        /// <summary>
        /// Because x and y are settable, changing an instance that is used as a dictionary key
        /// changes its hash.
        /// </summary>
        public int x {
            get { return m_X; }
            set { m_X = value; }
        }

        public int y {
            get { return m_Y; }
            set { m_Y = value; }
        }

        public void Set(int a_X, int a_Y) {
            m_X = a_X;
            m_Y = a_Y;
        }

        public override bool Equals(object obj) {
            if (object.ReferenceEquals(this, obj)) {
                return true;
            }

            // This is a direct cast, so an argument of another type throws InvalidCastException,
            // and a null argument throws on the comparison below.
            IVector2 other = (IVector2)obj;

            if (other.x != x || other.y != y) {
                return false;
            }
            return true;
        }

        public override int GetHashCode() {
            int hash = 17;
            // Example: (1, 2) gives 17*23+1 = 392, then 392*23+2 = 9018; int arithmetic wraps on
            // overflow by default.
            hash = (hash * 23) + x;
            hash = (hash * 23) + y;

            return hash;
        }

        public override string ToString() {
            return string.Format("[IVector2: x={0}, y={1}]", x, y);
        }

        public static bool operator ==(IVector2 lhs, IVector2 rhs) {
            // Nulls are handled before Equals is called: two nulls are equal, and one null is not.
            if ((object)lhs == null || (object)rhs == null) {
                return (object)lhs == (object)rhs;
            }
            return lhs.Equals(rhs);
        }

        public static bool operator !=(IVector2 lhs, IVector2 rhs) {
            return ! (lhs == rhs);
        }

        /// <summary>
        /// Both operands must be non-null, and the inputs are left unchanged.
        /// </summary>
        public static IVector2 operator +(IVector2 lhs, IVector2 rhs) {
            return new IVector2(lhs.x + rhs.x, lhs.y + rhs.y);
        }
        public static IVector2 operator -(IVector2 lhs, IVector2 rhs) {
            return new IVector2(lhs.x - rhs.x, lhs.y - rhs.y);
        }

        [UnityEngine.SerializeField]
        private int m_X;
        [UnityEngine.SerializeField]
        private int m_Y;
    }
}
