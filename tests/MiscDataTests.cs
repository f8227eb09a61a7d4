using Xunit;

namespace MemoryMap.Tests
{
    public class MiscDataTests
    {
        [Fact]
        public void WrittenSimulatorStateIsReadBackFromTheMap()
        {
            MiscData.openOrCreate();
            MiscData.initialize(true);
            MiscData.write("XP", "HB-ABC", "HBABC", 0, "", 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16);
            MiscData.data = null;

            var read = MiscData.read();

            Assert.Equal("HBABC", read.PanelSwitchingID);
            Assert.Equal(0, read.SimPaused);
            Assert.Equal(2, read.encoderSlowADF);
            Assert.Equal(11, read.encoderSlowOBS);
            Assert.Equal(16, read.encoderFastDH);
        }

        [Fact]
        public void InitializePublishesPausedStateEncoderStepsAndShutDownMarker()
        {
            MiscData.openOrCreate();
            MiscData.initialize(true);
            MiscData.data = null;

            var read = MiscData.read();

            Assert.Equal(1, read.SimPaused);
            Assert.Equal(0, read.DataReceived);
            Assert.Equal(6, read.encoderMediumCRS);
            Assert.Equal(12, read.encoderFastOBS);
            Assert.Equal(400, read.encoderFastDH);
            Assert.False(string.IsNullOrEmpty(read.ShutDown));
        }
    }
}
