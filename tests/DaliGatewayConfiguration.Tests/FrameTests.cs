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
    }
}
