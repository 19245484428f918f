using Xunit;
using ZenvoNor.Provider.Pim;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Providers
{
    // 035 PIM: a sensor's state after a reading. A threshold sensor's state comes from the IPMI
    // threshold bits of Get Sensor Reading (critical or non-recoverable beyond either limit:
    // Critical; non-critical: Warning); a discrete sensor that answered is Normal; no reading
    // state is Unknown.
    public class PimSensorStatusTests
    {
        private static SensorStatus StatusOf(int eventReadingType, string readingState)
        {
            return PimUtility.GetSensorStatus(new M.Sensor { EventReading = eventReadingType, ReadingState = readingState });
        }

        [Fact]
        public void ThresholdBitsGiveTheSensorState()
        {
            Assert.Equal(SensorStatus.Normal, StatusOf(0x01, "0"));
            Assert.Equal(SensorStatus.Warning, StatusOf(0x01, "1"));     // lower non-critical
            Assert.Equal(SensorStatus.Warning, StatusOf(0x01, "8"));     // upper non-critical
            Assert.Equal(SensorStatus.Critical, StatusOf(0x01, "2"));    // lower critical
            Assert.Equal(SensorStatus.Critical, StatusOf(0x01, "25"));   // upper critical and non-critical
            Assert.Equal(SensorStatus.Critical, StatusOf(0x01, "32"));   // upper non-recoverable
            Assert.Equal(SensorStatus.Normal, StatusOf(0x01, "192"));    // reserved bits only
        }

        [Fact]
        public void DiscreteOrUnreadSensors()
        {
            Assert.Equal(SensorStatus.Normal, StatusOf(0x6F, "2"));
            Assert.Equal(SensorStatus.Unknown, StatusOf(0x01, ""));
        }
    }
}
