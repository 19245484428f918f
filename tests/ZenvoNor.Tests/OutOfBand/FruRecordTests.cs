using System.Linq;
using Xunit;
using ZenvoNor.OutOfBand;

namespace ZenvoNor.Tests.OutOfBand
{
    // Get FRU data is read as a common header whose offsets (in 8-byte units) lead to the areas.
    public class FruRecordTests
    {
        [Fact]
        public void HeaderChecksumCoversTheWholeHeaderAndTheBoardAreaIsDecoded()
        {
            byte[] header = { 0x01, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0xFE };
            byte[] board = { 0x01, 0x03, 0x00, 0x00, 0x00, 0x00,
                0xC3, (byte)'A', (byte)'C', (byte)'M', 0xC2, (byte)'X', (byte)'1',
                0xC1, (byte)'9', 0xC1, (byte)'7', 0xC1, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            board[board.Length - 1] = (byte)(0x100 - (board.Sum(b => b) & 0xFF));

            var fru = new FruRecord(header.Concat(board).ToArray());

            Assert.Equal("ACM", fru.BoardInfoArea.Manufacturer);
            Assert.Equal("X1", fru.BoardInfoArea.ProductName);
            Assert.Equal("9", fru.BoardInfoArea.SerialNum);
            Assert.Equal("7", fru.BoardInfoArea.PartNum);
        }
    }
}
