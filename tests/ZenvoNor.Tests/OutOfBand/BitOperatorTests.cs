using Xunit;
using ZenvoNor.OutOfBand;

namespace ZenvoNor.Tests.OutOfBand
{
    // IPMI/RMCP message fields are packed and read through BitOperator.
    public class BitOperatorTests
    {
        [Fact]
        public void SetBitsReplacesOnlyTheRangeAndGetBitsReadsItBack()
        {
            uint packed = BitOperator.SetBits(0x12345678U, 0xAAU, 23, 16);
            Assert.Equal(0x12AA5678U, packed);
            Assert.Equal(0xAAU, BitOperator.GetBits(packed, 23, 16));
            Assert.Equal((byte)0x0F, BitOperator.SetBits((byte)0x00, (byte)0xFF, 3, 0));
        }
    }
}
