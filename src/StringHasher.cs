using System;
using System.Text;
using System.Security.Cryptography;

namespace DalreDex
{
    public static class StringHasher
    {
        /// <summary>
        /// Each step computes hash * 33 XOR the char, starting from 0 and working over UTF-16
        /// chars. Example: "a" gives 0 ^ 97 = 97. Overflow wraps silently.
        /// </summary>
        public static Int32 DBJ2(String a_String)
        {
            unchecked
            {
                uint stringHash = 0;

                foreach (char letter in a_String)
                {
                    stringHash = ((stringHash << 5) + stringHash) ^ letter;
                }
                return (Int32)stringHash;
            }
        }

        public static Int32 Crc32(String a_String)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(a_String);
            uint crc = DamienG.Security.Cryptography.Crc32.Compute(bytes);
            // The unchecked cast keeps the bits, so CRCs above int.MaxValue come out negative.
            return unchecked((Int32)crc);
        }

        public static UInt64 Crc64(String a_String)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(a_String);
            UInt64 crc = DamienG.Security.Cryptography.Crc64ECMA.Compute(bytes);
            return crc;
        }
    }
}
