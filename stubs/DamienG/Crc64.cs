// Replacement for the missing base class of src/DamienG's Crc64ECMA and Crc64Iso (third-party code
// no registry serves), written from the subclasses' calls: a reflected, table-driven 64-bit CRC.
using System.Collections.Generic;

namespace DamienG.Security.Cryptography
{
    /// <summary>
    ///     Reflected table-driven 64-bit CRC over a polynomial given in reflected form. The register
    ///     starts at the seed and is returned as is (no final XOR), so a result can seed the next call.
    /// </summary>
    public class Crc64
    {
        // The subclasses' constructors name their polynomial and seed; their hashing goes through
        // the static members, so an instance holds nothing.
        public Crc64(ulong polynomial)
        {
        }

        public Crc64(ulong polynomial, ulong seed)
        {
        }

        public static ulong[] CreateTable(ulong polynomial)
        {
            ulong[] table = new ulong[256];
            for (int i = 0; i < 256; ++i)
            {
                ulong entry = (ulong)i;
                for (int bit = 0; bit < 8; ++bit)
                {
                    entry = (entry & 1) == 1 ? (entry >> 1) ^ polynomial : entry >> 1;
                }
                table[i] = entry;
            }
            return table;
        }

        public static ulong CalculateHash(ulong seed, ulong[] table, IList<byte> buffer, int start, int size)
        {
            ulong crc = seed;
            for (int i = start; i < start + size; ++i)
            {
                crc = (crc >> 8) ^ table[(crc ^ buffer[i]) & 0xff];
            }
            return crc;
        }
    }
}
