/*
 * Holds a two-part UI measure: an absolute Offset plus a Scale that UIDisplayObject multiplies by
 * a reference size (the parent's screen size) and adds to the offset. For example, offset (10,0)
 * with scale (0.5,0) against a 200-wide parent resolves to x = 110. The class is mutable, and it
 * defines value equality, hashing and component-wise addition over both vectors.
 */
using System;

using UnityEngine;

namespace DalreDex.UserInterface.Core
{
    public class Dimension
    {
        public Dimension(Vector2 a_Offset, Vector2 a_Scale)
        {
            Offset = a_Offset;
            Scale = a_Scale;
        }

        public Dimension() : this(Vector2.zero, Vector2.zero)
        {
        }

        /// <summary>
        /// Vector2 is a struct, so the new object shares no state with a_Other, and later edits to
        /// either leave the other unchanged.
        /// </summary>
        public Dimension(Dimension a_Other) : this(a_Other.m_Offset, a_Other.m_Scale)
        {

        }

        /// <summary>
        /// Packs x and y as the offset and z and w as the scale.
        /// </summary>
        public Dimension(Vector4 a_Components) : this(new Vector2(a_Components.x, a_Components.y), new Vector2(a_Components.z, a_Components.w))
        {
        }

        public Dimension(float a_OffsetX, float a_OffsetY, float a_ScaleX, float a_ScaleY) : this(new Vector2(a_OffsetX, a_OffsetY), new Vector2(a_ScaleX, a_ScaleY))
        {
        }

        private Vector2 m_Offset;

        public Vector2 Offset
        {
            set { m_Offset = value; }
            get { return m_Offset; }
        }

        public float OffsetX
        {
            // Writing through the field rather than the Offset property is what lets a single
            // component change, since a property getter would return a copy.
            set { m_Offset.x = value; }
            get { return m_Offset.x;  }
        }

        public float OffsetY
        {
            set { m_Offset.y = value; }
            get { return m_Offset.y; }
        }

        private Vector2 m_Scale;

        public Vector2 Scale
        {
            set { m_Scale = value; }
            get { return m_Scale; }
        }

        public float ScaleX
        {
            get { return m_Scale.x; }
            set { m_Scale.x = value; }
        }

        public float ScaleY
        {
            get { return m_Scale.y; }
            set { m_Scale.y = value; }
        }

        public override bool Equals(object a_Other)
        {
            if (a_Other == null)
                return false;

            if (object.ReferenceEquals(this, a_Other))
                return true;

            Dimension otherDimension = a_Other as Dimension;

            // The cast to object skips the overloaded == below, which would call back into Equals.
            if ((object)otherDimension == null)
                return false;

            return m_Offset == otherDimension.m_Offset && m_Scale == otherDimension.m_Scale;
        }

        public override int GetHashCode()
        {
            return m_Offset.GetHashCode() ^ m_Scale.GetHashCode();
        }

        public static bool operator ==(Dimension lhs, Dimension rhs)
        {
            // A null left-hand side is equal only to another null, so a null Dimension compared
            // with == null gives true.
            if ((object)lhs == null)
                return (object)rhs == null;
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Dimension lhs, Dimension rhs)
        {
            return !(lhs == rhs);
        }

        public static Dimension operator +(Dimension lhs, Dimension rhs)
        {
            // Both operands must be non-null, and offsets and scales are summed separately.
            return new Dimension(lhs.Offset + rhs.Offset, lhs.Scale + rhs.Scale);
        }


    }
}
