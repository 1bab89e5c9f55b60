using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace DalreDex
{
    public static class SerializationHelper
    {
        /// <summary>
        /// One shared formatter and stream serve every call, so calls from several threads at once
        /// would corrupt each other's data.
        /// </summary>
        static BinaryFormatter ms_Formatter = new BinaryFormatter();
        static MemoryStream ms_MemoryStream = new MemoryStream();

        public static byte[] SerializeObjectToByteArray<TYPE>(TYPE a_Object)
        {
            // Truncating drops leftover bytes from an earlier, larger object.
            ms_MemoryStream.SetLength(0);
            ms_Formatter.Serialize(ms_MemoryStream, a_Object);
            // ToArray copies, so the result survives the next reuse of the stream.
            byte[] data = ms_MemoryStream.ToArray();
            return data;
        }

        public static TYPE DeserializeObjectFromByteArray<TYPE>(byte[] a_ByteArray)
        {
            ms_MemoryStream.SetLength(0);
            ms_MemoryStream.Write(a_ByteArray, 0, a_ByteArray.Length);
            ms_MemoryStream.Seek(0, SeekOrigin.Begin);
            TYPE obj = (TYPE)ms_Formatter.Deserialize(ms_MemoryStream);
            return obj;
        }
    }
}
