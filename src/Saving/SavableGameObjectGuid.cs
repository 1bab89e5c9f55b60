/*
 * Holds an object's save GUID as a 16-byte array that Unity can serialize on the component, and
 * compares GUIDs by value. A new instance gets a fresh random GUID. The empty GUID stands for
 * invalid, and an array that is null or not 16 bytes long reads back as that invalid value.
 * Equality and the == operator compare the stored bytes, so two separate instances with the same
 * ID are equal.
 */
using System;
using System.Linq;
using UnityEngine;

namespace DalreDex.Saving
{
    [Serializable]
    public class SavableGameObjectGuid
    {
        [SerializeField]
        private Byte[] m_SaveObjectIDGUIDBytes;

        public SavableGameObjectGuid()
        {
            GenerateNewID();
        }

        private SavableGameObjectGuid(System.Guid a_Guid)
        {
            SetSaveObjectID(a_Guid);
        }

        private static readonly System.Guid INVALID_GUID = System.Guid.Empty;

        /// <summary>
        /// Returns a new instance on each call, so callers must compare against it with == and not
        /// by reference.
        /// </summary>
        public static SavableGameObjectGuid Invalid
        {
            get {
                return new SavableGameObjectGuid(INVALID_GUID);
            }
        }

        public bool IsValidGuid()
        {
            return GetSaveObjectID() != INVALID_GUID;
        }

        public override bool Equals(System.Object obj)
        { 
            if (System.Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            SavableGameObjectGuid rhs = obj as SavableGameObjectGuid;

            if (rhs == null)
            {
                return false;
            }

            bool equal = m_SaveObjectIDGUIDBytes.SequenceEqual(rhs.m_SaveObjectIDGUIDBytes);
            return equal;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public System.Guid GetSaveObjectID()
        {
            System.Guid saveObjectID = INVALID_GUID;
            // Example: a null array, or one that is 8 bytes long, yields Guid.Empty, which
            // IsValidGuid reports as invalid.
            if (m_SaveObjectIDGUIDBytes != null && m_SaveObjectIDGUIDBytes.Length == 16)
            {
                saveObjectID = new System.Guid(m_SaveObjectIDGUIDBytes);
            }

            return saveObjectID;
        }

        public void SetSaveObjectID(System.Guid a_Guid)
        {
            m_SaveObjectIDGUIDBytes = a_Guid.ToByteArray();
        }

        public void GenerateNewID()
        {
            SetSaveObjectID(System.Guid.NewGuid());
        }

        /// <summary>
        /// Copies the value into a new array owned by this instance, so the two objects stay
        /// independent afterwards.
        /// </summary>
        public void CopyFrom(SavableGameObjectGuid a_Guid)
        {
            SetSaveObjectID(a_Guid.GetSaveObjectID());
        }

        /// <summary>
        /// Two nulls are equal and a single null is not; in every other case the byte contents
        /// decide.
        /// </summary>
        public static bool operator ==(SavableGameObjectGuid lhs, SavableGameObjectGuid rhs)
        {
            if (ReferenceEquals(lhs, null) && ReferenceEquals(rhs, null))
            {
                return true;
            }

            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
            {
                return false;
            }

            return lhs.Equals(rhs);
        }

        public static bool operator !=(SavableGameObjectGuid lhs, SavableGameObjectGuid rhs)
        {
            return !(lhs == rhs);
        }
    }
}
