#region
#endregion

namespace DamienG.Security.Cryptography
{
    /// <summary>
    ///     Implements a 64-bit CRC hash algorithm.
    ///     Based on http://reveng.sourceforge.net/crc-catalogue/64.htm
    /// </summary>
    public class Crc64ECMA : Crc64
    {
        /// <summary>
        ///     ECMA-182 defined polynomial, used here
        /// </summary>
        public const ulong ECMA182Polynomial = 0x95ac9329ac4bc9b5;
        /// <summary>
        /// All-ones starting value used by the one-argument Compute.
        /// </summary>
        public const ulong ECMA182DefaultSeed = 0xFFFFFFFFFFFFFFFF;
        /// <summary>
        /// Separate from Crc64Iso.Table and the base table, so each polynomial's table is built
        /// once and never overwritten by the other.
        /// </summary>
        internal static new ulong[] Table;

        /// <summary>
        ///     Initializes a new instance of the <see cref="Crc64ECMA" /> class.
        /// </summary>
        public Crc64ECMA() :
            base(ECMA182Polynomial)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Crc64ECMA" /> class.
        /// </summary>
        /// <param name="seed">The seed.</param>
        public Crc64ECMA(ulong seed) :
            base(ECMA182Polynomial, seed)
        {
        }

        /// <summary>
        ///     Computes the specified buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <returns></returns>
        public new static ulong Compute(byte[] buffer)
        {
            // Default seed here, whereas Crc64Iso.Compute(buffer) starts from zero; the two
            // results are not interchangeable.
            return Compute(ECMA182DefaultSeed, buffer);
        }

        /// <summary>
        ///     Computes the specified seed.
        /// </summary>
        /// <param name="seed">The seed.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns></returns>
        public new static ulong Compute(ulong seed, byte[] buffer)
        {
            if (Table == null)
            {
                Table = CreateTable(ECMA182Polynomial);
            }
            // Hashes the whole buffer; a null buffer throws at buffer.Length.
            return CalculateHash(seed, Table, buffer, 0, buffer.Length);
        }
    }
}
