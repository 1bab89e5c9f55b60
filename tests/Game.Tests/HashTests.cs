using System.Text;
using DalreDex;
using DalreDex.Core;
using DamienG.Security.Cryptography;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class HashTests
    {
        // Expected values for "123456789": Crc64ECMA's reflected polynomial 0x95AC9329AC4BC9B5 with
        // an all-ones seed and no final XOR is the catalogued CRC-64/JONES, check 0xCAA717168609F281;
        // Crc64Iso (reflected 0xD800000000000000, seed 0) was computed with a bitwise Python loop:
        // c ^= byte; 8 times: c = (c >> 1) ^ poly if c & 1 else c >> 1. CRC-32's check is 0xCBF43926.
        // DBJ2 was computed with a Python loop: h = (h * 33 ^ char) & 0xFFFFFFFF from h = 0.
        [Fact]
        public void StringHashesMatchIndependentlyComputedValues()
        {
            Assert.Equal(0xCAA717168609F281UL, new HashCode("123456789").Hash);
            Assert.Equal(0x46A5A9388A5BEFFEUL, Crc64Iso.Compute(Encoding.ASCII.GetBytes("123456789")));
            Assert.Equal(unchecked((int)0xCBF43926u), StringHasher.Crc32("123456789"));
            Assert.Equal(0x0D0753B1, StringHasher.DBJ2("123456789"));
        }
    }
}
