/*
 * Pins the frame checksum as two uppercase hex digits, with empty input giving "00". Also pins the
 * bit numbering of SetBitValueByStartHigh, where bit 1 is the most significant bit and bit 8 the
 * least.
 */
using System.Text;
using DaliGatewayConfiguration.Common;
using Xunit;

namespace DaliGatewayConfiguration.Tests
{
    public class FrameTests
    {
        [Fact]
        public void ChecksumIsCrc8OfTheFrameText()
        {
            Assert.Equal("F4", Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes("123456789")));
            Assert.Equal("00", Crc8Helper.ComputeChecksum(new byte[0]));
        }

        [Fact]
        public void BitsCountedFromTheHighEndReachTheWholeByte()
        {
            Assert.Equal(0x80, ByteHelper.SetBitValueByStartHigh(0, 1, true));
            Assert.Equal(0x01, ByteHelper.SetBitValueByStartHigh(0, 8, true));
            Assert.Equal(0xFE, ByteHelper.SetBitValueByStartHigh(0xFF, 8, false));
        }
    }
}
