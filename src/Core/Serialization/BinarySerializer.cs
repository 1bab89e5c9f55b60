/*
 * Reads or writes primitive values against one Stream, with the direction fixed at construction by
 * ESerializerState. Because of this, the same sequence of Serialize(ref x) calls can both save and
 * load a structure, provided the calls run in the same order each time. Each overload branches on
 * the state: in Read it fills the ref argument from the stream, and in Write it sends the
 * argument's bytes out. Fixed-size values go through BitConverter in the machine's byte order,
 * while strings, byte arrays and types carry a 4-byte int length prefix. BeginChunk and EndChunk
 * nest sub-blocks through a stack of streams, and each chunk is stored as one length-prefixed byte
 * array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DalreDex.Utility;

namespace DalreDex.Core.Serialization
{
    public class BinarySerializer
    {
        /// <summary>
        /// Both read and write require the UTF-8 byte count, not the character count, to be below
        /// this value, so the limit is 1023 bytes; non-ASCII text reaches it with fewer characters.
        /// </summary>
        private const int STRING_MAX_LENGTH                 = 1024;     // Arbitrary. Bigger strings can be serialized but you have to edit this value
        /// <summary>
        /// This limit applies to byte arrays and therefore to every chunk, since chunks are written
        /// as byte arrays; the length prefix itself is still a full 4-byte int.
        /// </summary>
        private const int ARRAY_SERIALIZATION_MAX_LENGTH    = 65535;    // Because 16 bits is the biggest size this serializer supports

        private Stream                  m_Stream            = null;
        /// <summary>
        /// Holds the streams suspended by BeginChunk. While a chunk is open, m_Stream is replaced,
        /// and the top of this stack is the outer stream the chunk will be written to or was read
        /// from.
        /// </summary>
        private Stack<Stream>           m_StreamStack       = new Stack<Stream>();
        private ESerializerState        m_SerializationState = ESerializerState.Unknown;

        public BinarySerializer(Stream a_Stream, ESerializerState a_State)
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
            m_Stream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Requires every chunk to be ended first. It only drops references: the stream given to
        /// the constructor is not disposed here and stays the caller's to close, and the serializer
        /// cannot be used afterwards.
        /// </summary>
        public void Dispose()
        {
            Assert.Check(m_StreamStack.Count == 0, "Could not dispose of BinarySerializer. Still streams on the stack");
            m_StreamStack = null;
            m_Stream = null;
            m_SerializationState = ESerializerState.Unknown;
        }

        /// <summary>
        /// In Write, later calls go into a fresh MemoryStream until EndChunk. In Read, the whole
        /// chunk is read up front from the current stream as a length-prefixed byte array, and
        /// later calls read from a MemoryStream over that buffer, so the outer stream is already
        /// positioned past the chunk.
        /// </summary>
        public void BeginChunk()
        {
            if (SerializationState == ESerializerState.Write)
            {
                m_StreamStack.Push(m_Stream);
                m_Stream = new MemoryStream();
            }
            else
            {
                byte[] buffer = null;
                Serialize(ref buffer);
                m_StreamStack.Push(m_Stream);
                m_Stream = new MemoryStream(buffer);
            }
        }

        /// <summary>
        /// In Write, the chunk's bytes reach the outer stream only here, after the pop, as a 4-byte
        /// length followed by the payload. In Read nothing more is consumed, so any bytes the
        /// reader left unread in the chunk are simply dropped; this lets a reader skip trailing
        /// data it does not handle.
        /// </summary>
        public void EndChunk()
        {
            Assert.Check(m_StreamStack.Count > 0, "More chunks are ended than started!");

            if (SerializationState == ESerializerState.Write)
            {
                MemoryStream stream = m_Stream as MemoryStream;

                Assert.Check(stream != null, "Current stream is not of type MemoryStream.");

                // ToArray must run before Dispose, and the buffer is then written to the restored
                // outer stream rather than to the chunk stream.
                byte[] buffer = stream.ToArray();
                m_Stream.Dispose();
                m_Stream = m_StreamStack.Pop();

                Serialize(ref buffer);
            }
            else
            {
                m_Stream.Dispose();
                m_Stream = m_StreamStack.Pop();
            }
        }

        public bool HasActiveChunks()
        {
            return m_StreamStack.Count != 0;
        }

        /// <summary>
        /// Always fills a new array from its start. A short read, such as one at end of stream,
        /// fails the assert instead of returning partial data.
        /// </summary>
        private byte[] ReadFromStream(int a_Offset, int a_NumberOfBytes)
        {
            byte[] retval = new byte[a_NumberOfBytes];

            int read = m_Stream.Read(retval, a_Offset, a_NumberOfBytes);
            Assert.Check(read == a_NumberOfBytes, "Error reading bytes from stream");
            return retval;
        }

        /// <summary>
        /// Compares against Length, so this reports true only once every byte has been read: for a
        /// 10-byte stream it is true at position 10.
        /// </summary>
        public bool ReachedEndOfStream()
        {
            return m_Stream.Position >= m_Stream.Length;
        }

        private void WriteToStream(byte[] a_Buffer, int a_Offset, int a_NumberOfBytes)
        {
            m_Stream.Write(a_Buffer, a_Offset, a_NumberOfBytes);
        }

        /// <summary>
        /// Stores four bytes in the machine's byte order. Reading those bytes back with a different
        /// 4-byte overload than the one used to write them reinterprets the same bits as another
        /// type.
        /// </summary>
        public void Serialize(ref int a_Value)
        {
            Assert.Check(m_SerializationState == ESerializerState.Read || m_SerializationState == ESerializerState.Write, "Unknown serialization state");

            if (m_SerializationState == ESerializerState.Read)
            {
                byte[] buffer = ReadFromStream(0, 4);

                a_Value = BitConverter.ToInt32(buffer, 0);
            }
            else
            {
                byte[] buffer = BitConverter.GetBytes(a_Value);
                WriteToStream(buffer, 0, 4);
            }
        }

        public void Serialize(ref uint a_Value)
        {
            Assert.Check(m_SerializationState == ESerializerState.Read || m_SerializationState == ESerializerState.Write, "Unknown serialization state");

            if (m_SerializationState == ESerializerState.Read)
            {
                byte[] buffer = ReadFromStream(0, 4);

                a_Value = BitConverter.ToUInt32(buffer, 0);
            }
            else
            {
                byte[] buffer = BitConverter.GetBytes(a_Value);
                WriteToStream(buffer, 0, 4);
            }
        }

        public void Serialize(ref float a_Value)
        {
            Assert.Check(m_SerializationState == ESerializerState.Read || m_SerializationState == ESerializerState.Write, "Unknown serialization state");

            if (m_SerializationState == ESerializerState.Read)
            {
                byte[] buffer = ReadFromStream(0, 4);

                a_Value = BitConverter.ToSingle(buffer, 0);
            }
            else
            {
                byte[] buffer = BitConverter.GetBytes(a_Value);
                WriteToStream(buffer, 0, 4);
            }
        }

        /// <summary>
        /// BitConverter.GetBytes(bool) yields one byte, 1 or 0; on read, ToBoolean treats any
        /// non-zero byte as true.
        /// </summary>
        public void Serialize(ref bool a_Value)
        {
            Assert.Check(m_SerializationState == ESerializerState.Read || m_SerializationState == ESerializerState.Write, "Unknown serialization state");

            if (m_SerializationState == ESerializerState.Read)
            {
                byte[] buffer = ReadFromStream(0, 1);
                   
                a_Value = BitConverter.ToBoolean(buffer, 0);
            }
            else
            {
                byte[] buffer = BitConverter.GetBytes(a_Value);
                WriteToStream(buffer, 0, 1);
            }
        }

        /// <summary>
        /// The layout is an int byte count followed by the UTF-8 bytes, so "abc" takes 4 + 3 = 7
        /// bytes. On read, the count must lie in [0, STRING_MAX_LENGTH).
        /// </summary>
        public void Serialize(ref string a_Value)
        {
            Assert.Check(m_SerializationState == ESerializerState.Read || m_SerializationState == ESerializerState.Write, "Unknown serialization state");

            if (m_SerializationState == ESerializerState.Read)
            {
                int length = 0;
                Serialize(ref length);

                Assert.Check(length >= 0 && length < STRING_MAX_LENGTH, "Invalid string size  ( " + length + " ) encountered while deserializing string");

                byte[] buffer = ReadFromStream(0, length);
                a_Value = Encoding.UTF8.GetString(buffer);
            }
            else
            {
                // a_Value must not be null on write, since Encoding.GetBytes throws on null; an
                // empty string writes just a zero length.
                byte[] buffer = Encoding.UTF8.GetBytes(a_Value);
                int length = buffer.Length;

                Assert.Check(length < STRING_MAX_LENGTH, "String too big to be serialized. Increase STRING_MAX_LENGTH in BinarySerializer");

                Serialize(ref length);
                WriteToStream(buffer, 0, length);
            }
        }

        /// <summary>
        /// Uses the same layout as a string: an int count, then the raw bytes. On read a new array
        /// is allocated, and a count of 0 yields an empty array.
        /// </summary>
        public void Serialize(ref byte[] a_Value)
        {
            Assert.Check(m_SerializationState == ESerializerState.Read || m_SerializationState == ESerializerState.Write, "Unknown serialization state");

            if (m_SerializationState == ESerializerState.Read)
            {
                int arraySize = 0;
                Serialize(ref arraySize);

                Assert.Check(arraySize <= ARRAY_SERIALIZATION_MAX_LENGTH, "Array too big to be serialized. Increase ARRAY_SERIALIZATION_MAX_LENGTH in BinarySerializer");

                a_Value = ReadFromStream(0, arraySize);
            }
            else
            {
                int arraySize = a_Value.Length;
                Serialize(ref arraySize);

                Assert.Check(arraySize >= 0 && arraySize <= ARRAY_SERIALIZATION_MAX_LENGTH, "Invalid array size (" + arraySize + ") encountered while deserializing");

                WriteToStream(a_Value, 0, arraySize);
            }
        }

        /// <summary>
        /// Writes the 64-bit Hash value as 8 bytes and rebuilds the HashCode from those bytes on
        /// read.
        /// </summary>
        public void Serialize(ref HashCode a_Value)
        {
            Assert.Check(m_SerializationState == ESerializerState.Read || m_SerializationState == ESerializerState.Write, "Unknown serialization state");

            if (m_SerializationState == ESerializerState.Read)
            {
                byte[] buffer = ReadFromStream(0, 8);

                a_Value = new HashCode(BitConverter.ToUInt64(buffer, 0));
            }
            else
            {
                byte[] buffer = BitConverter.GetBytes(a_Value.Hash);
                WriteToStream(buffer, 0, 8);
            }
        }

        /// <summary>
        /// Stored as the 16 bytes of Guid.ToByteArray.
        /// </summary>
        public void Serialize(ref Guid a_Value)
        {
            Assert.Check(m_SerializationState == ESerializerState.Read || m_SerializationState == ESerializerState.Write, "Unknown serialization state");

            if (m_SerializationState == ESerializerState.Read)
            {
                a_Value = new Guid(ReadFromStream(0, 16));
            }
            else
            {
                WriteToStream(a_Value.ToByteArray(), 0, 16);
            }
        }

        /// <summary>
        /// Only the type's FullName is stored. On read the name is resolved through
        /// AssemblyUtilities.FindType, and a name that cannot be resolved throws
        /// TypeNotFoundException rather than leaving a_Type null.
        /// </summary>
        public void Serialize(ref Type a_Type)
        {
            // Starts empty in Read so that the string overload has a value to overwrite.
            string typeName = string.Empty;
            if (SerializationState == ESerializerState.Write)
            {
                typeName = a_Type.FullName;
            }

            Serialize(ref typeName);

            if (m_SerializationState == ESerializerState.Read)
            {
                a_Type = AssemblyUtilities.FindType(typeName);
                if (a_Type == null)
                {
                    throw new TypeNotFoundException(typeName);
                }
            }
        }

        /// <summary>
        /// Enums are stored by member name, not by numeric value, so the written data follows the
        /// name. a_Value must be non-null on write.
        /// </summary>
        public void SerializeEnum(Type a_EnumType, ref object a_Value)
        {
            if (SerializationState == ESerializerState.Write)
            {
                string text = a_Value.ToString();
                Serialize(ref text);
            }
            else
            {
                string text = string.Empty;
                Serialize(ref text);

                a_Value = StringParser.ParseEnum(a_EnumType, text);
            }
        }
    }

    /// <summary>
    /// The attribute can only be placed on methods; TargetType records the type passed to the
    /// constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class TypeSerializationRoutineAttribute : Attribute
    {
        public Type TargetType { get; private set; }

        public TypeSerializationRoutineAttribute(Type a_Type)
        {
            TargetType = a_Type;
        }
    }
}
