using System;

namespace DalreDex.VisualScripting
{
    /// <summary>
    /// Identifies an element inside its system. Gate connections and runtime data refer to elements
    /// by this id, so it is written with the element's static data and kept across loads.
    /// </summary>
    public class ElementGuid
    {
        private System.Guid m_ObjectID;

        /// <summary>
        /// A new element gets a fresh id; loading its static data then replaces it with the stored
        /// one.
        /// </summary>
        public ElementGuid()
        {
            SetObjectID(System.Guid.NewGuid());
        }

        private ElementGuid(System.Guid a_Guid)
        {
            SetObjectID(a_Guid);
        }

        private static readonly System.Guid INVALID_GUID = System.Guid.Empty;

        /// <summary>
        /// Returns a new instance each time, so a reader can fill it in place; compare it with ==
        /// rather than by reference.
        /// </summary>
        public static ElementGuid Invalid
        {
            get
            {
                return new ElementGuid(INVALID_GUID);
            }
        }

        public System.Guid GetObjectID()
        {
            return m_ObjectID;
        }

        public void SetObjectID(System.Guid a_Guid)
        {
            m_ObjectID = a_Guid;
        }

        public override bool Equals(System.Object obj)
        {
            ElementGuid rhs = obj as ElementGuid;

            if ((object)rhs == null)
            {
                return false;
            }

            // Compares the ids, so two separate instances holding the same id are equal.
            return m_ObjectID == rhs.m_ObjectID;
        }

        public override int GetHashCode()
        {
            // Follows the id, like Equals.
            return m_ObjectID.GetHashCode();
        }

        public override string ToString()
        {
            return m_ObjectID.ToString();
        }

        /// <summary>
        /// Null-safe: two nulls are equal, and null never equals an instance.
        /// </summary>
        public static bool operator ==(ElementGuid lhs, ElementGuid rhs)
        {
            if (ReferenceEquals(lhs, null))
            {
                return ReferenceEquals(rhs, null);
            }

            return lhs.Equals(rhs);
        }

        public static bool operator !=(ElementGuid lhs, ElementGuid rhs)
        {
            return !(lhs == rhs);
        }
    }
}
