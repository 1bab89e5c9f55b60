using System;
using UnityEngine;

namespace DalreDex
{
    /// <summary>
    /// Converts floats and ints to and from big-endian byte order, whatever the host's native order
    /// is.
    /// </summary>
    public static class BitConverterUtility
    {
        public static byte[] GetBytes(float a_Value)
        {
            byte[] bytes = BitConverter.GetBytes(a_Value);
            // BitConverter gives native order. Reversing on little-endian hosts makes it
            // big-endian, e.g. int 1 becomes 00 00 00 01.
            ConvertNativeByteArrayToBigEndian(ref bytes);
            return bytes;
        }

        public static byte[] GetBytes(int a_Value)
        {
            byte[] bytes = BitConverter.GetBytes(a_Value);
            ConvertNativeByteArrayToBigEndian(ref bytes);
            return bytes;
        }

        public static float GetFloatFromBytes(byte[] a_ByteArray)
        {
            // Cloned so the reversal leaves the caller's array untouched. The whole array is
            // reversed, so only a four-byte input lines up with index 0.
            byte[] dst = (byte[])a_ByteArray.Clone();
            ConvertBigEndianByteArrayToNative(ref dst);
            var value = BitConverter.ToSingle(dst, 0);
            return value;
        }

        public static int GetInt32FromBytes(byte[] a_ByteArray)
        {
            byte[] dst = (byte[])a_ByteArray.Clone();
            ConvertBigEndianByteArrayToNative(ref dst);
            var value = BitConverter.ToInt32(dst, 0);
            return value;
        }

        private static void ConvertNativeByteArrayToBigEndian(ref byte[] a_ByteArray)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(a_ByteArray);
            }
        }

        private static void ConvertBigEndianByteArrayToNative(ref byte[] a_ByteArray)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(a_ByteArray);
            }
        }
    }
}
