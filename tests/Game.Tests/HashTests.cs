using System.Text;
using DalreDex.Core;
using DamienG.Security.Cryptography;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class HashTests
    {
        [Fact]
        public void HashCodeOfAStringIsStableAndTellsStringsApart()
        {
            Assert.Equal(new HashCode("Player").Hash, new HashCode("Player").Hash);
            Assert.NotEqual(new HashCode("Player").Hash, new HashCode("Enemy").Hash);
        }

        // Expected values for "123456789": Crc64ECMA's reflected polynomial 0x95AC9329AC4BC9B5 with
        // an all-ones seed and no final XOR is the catalogued CRC-64/JONES, check 0xCAA717168609F281;
        // Crc64Iso (reflected 0xD800000000000000, seed 0) was computed with a bitwise Python loop:
        // c ^= byte; 8 times: c = (c >> 1) ^ poly if c & 1 else c >> 1. CRC-32's check is 0xCBF43926.
        [Fact]
        public void Crc64VariantsMatchIndependentlyComputedValues()
        {
            byte[] check = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(0xCAA717168609F281UL, Crc64ECMA.Compute(check));
            Assert.Equal(0x46A5A9388A5BEFFEUL, Crc64Iso.Compute(check));
            Assert.Equal(0xCBF43926u, Crc32.Compute(check));
        }
    }
}
