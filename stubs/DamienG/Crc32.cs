// Replacement for the missing Crc32 of DamienG.Security.Cryptography (third-party code no registry
// serves): the standard CRC-32, handed on to the served System.IO.Hashing package.
namespace DamienG.Security.Cryptography
{
    public static class Crc32
    {
        /// <summary>
        ///     The standard CRC-32 (IEEE 802.3) of the whole buffer; "123456789" gives 0xCBF43926.
        /// </summary>
        public static uint Compute(byte[] buffer)
        {
            return System.IO.Hashing.Crc32.HashToUInt32(buffer);
        }
    }
}
