#region

#endregion

namespace DamienG.Security.Cryptography
{
    /// <summary>
    ///     Implements a 64-bit CRC hash algorithm using the ISO 3309 polynomial.
    /// </summary>
    public class Crc64Iso : Crc64
    {
        ///<summary>
        /// ISO 3309 polynomial
        ///</summary>
        public new const ulong Iso3309Polynomial = (0xD800000000000000);
        /// <summary>
        /// Hides the base table so this class keeps its own ISO-polynomial table, built on the
        /// first static Compute.
        /// </summary>
        internal static new ulong[] Table;

        /// <summary>
        ///     Initializes a new instance of the <see cref="Crc64Iso" /> class.
        /// </summary>
        public Crc64Iso() :
            base(Iso3309Polynomial)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Crc64Iso" /> class.
        /// </summary>
        /// <param name="seed">The seed.</param>
        public Crc64Iso(ulong seed) :
            base(Iso3309Polynomial, seed)
        {
        }

        /// <summary>
        ///     Computes the specified buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <returns></returns>
        public static new ulong Compute(byte[] buffer)
        {
            // Seeds with zero, unlike Crc64ECMA.Compute, so the two classes differ in seed as well
            // as polynomial.
            return Compute(0UL, buffer);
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
                Table = CreateTable(Iso3309Polynomial);
            }
            // Hashes the whole buffer; a null buffer throws at buffer.Length.
            return CalculateHash(seed, Table, buffer, 0, buffer.Length);
        }
    }
}
