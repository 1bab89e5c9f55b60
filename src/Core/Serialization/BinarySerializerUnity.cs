/*
 * Adds Unity value types to BinarySerializer by serializing their float components one after
 * another at 4 bytes each, so a Vector2 takes 8 bytes, a Vector3 12, and a Vector4, Color or
 * Quaternion 16.
 */
using System.IO;
using UnityEngine;

namespace DalreDex.Core.Serialization
{
    public class BinarySerializerUnity : BinarySerializer
    {
        public BinarySerializerUnity(Stream a_Stream, ESerializerState a_State) : base(a_Stream, a_State)
        {
        }

        /// <summary>
        /// Each component is passed by ref into the float overload, so on read every field of the
        /// caller's struct is filled in place. The component order written here is the order stored
        /// in the stream.
        /// </summary>
        public void Serialize(ref Vector2 a_Vector2)
        {
            Serialize(ref a_Vector2.x);
            Serialize(ref a_Vector2.y);
        }

        public void Serialize(ref Vector3 a_Vector3)
        {
            Serialize(ref a_Vector3.x);
            Serialize(ref a_Vector3.y);
            Serialize(ref a_Vector3.z);
        }

        public void Serialize(ref Vector4 a_Vector4)
        {
            Serialize(ref a_Vector4.x);
            Serialize(ref a_Vector4.y);
            Serialize(ref a_Vector4.z);
            Serialize(ref a_Vector4.w);
        }

        /// <summary>
        /// Stored in the order r, g, b, a.
        /// </summary>
        public void Serialize(ref Color a_Color)
        {
            Serialize(ref a_Color.r);
            Serialize(ref a_Color.g);
            Serialize(ref a_Color.b);
            Serialize(ref a_Color.a);
        }

        public void Serialize(ref Quaternion a_Quaternion)
        {
            Serialize(ref a_Quaternion.x);
            Serialize(ref a_Quaternion.y);
            Serialize(ref a_Quaternion.z);
            Serialize(ref a_Quaternion.w);
        }
    }
}
