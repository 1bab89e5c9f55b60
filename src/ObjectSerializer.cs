using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DalreDex
{
    /// <summary>
    /// One code path serves both saving and loading. The same Serialize calls write in Write state
    /// and read in Read state, so fields must be visited in the same order both ways.
    /// </summary>
    public class ObjectSerializer
    {
        public enum ESerializerState
        {
            Write,
            Read,
            Unknown
        }

        Stream               m_Stream;
        BinaryFormatter      m_Formatter = new BinaryFormatter();
        ESerializerState     m_SerializationState = ESerializerState.Unknown;

        public ObjectSerializer(Stream a_Stream, ESerializerState a_State)
        {
            m_Stream = a_Stream;
            m_SerializationState = a_State;
        }

        public ESerializerState SerializationState
        {
            get { return m_SerializationState; }
        }

        public void SeekBegin()
        {
            // Needs a seekable stream.
            m_Stream.Seek(0, SeekOrigin.Begin);
        }

        public void Serialize<T>(ref T a_Object)
        {
            switch (m_SerializationState)
            {
                case ESerializerState.Read:
                    SerializeRead<T>(ref a_Object);
                    break;
                case ESerializerState.Write:
                    SerializeWrite(a_Object);
                    break;
                default:
                    // In Unknown state the object is left untouched and only an error is logged.
                    Debug.LogError("Invalid serialization state " + m_SerializationState.ToString());
                    break;
            }
        }

        public void Serialize(ref Vector3 a_Vector3)
        {
            // Components go out one by one in x, y, z order, and reading relies on that same
            // order.
            Serialize(ref a_Vector3.x);
            Serialize(ref a_Vector3.y);
            Serialize(ref a_Vector3.z);
        }

        public void Serialize(ref Quaternion a_Quaternion)
        {
            Serialize(ref a_Quaternion.x);
            Serialize(ref a_Quaternion.y);
            Serialize(ref a_Quaternion.z);
            Serialize(ref a_Quaternion.w);
        }

        private void SerializeWrite(object a_Object)
        {
            m_Formatter.Serialize(m_Stream, a_Object);
        }

        /// <summary>
        /// Goes through object so the generic value can use the non-generic reader. The cast throws
        /// InvalidCastException if the stream holds another type.
        /// </summary>
        private void SerializeRead<T>(ref T a_Object)
        {
            object newObject = a_Object;
            SerializeRead(ref newObject);
            a_Object = (T)newObject;
        }

        private void SerializeRead(ref object a_Object)
        {
            a_Object = m_Formatter.Deserialize(m_Stream);
        }
    }
}
