using Xunit;

namespace MemoryMap.Tests
{
    public class AutoPilotDataTests
    {
        [Fact]
        public void WrittenModesAndTargetsAreReadBackFromTheMap()
        {
            AutoPilotData.openOrCreate();
            AutoPilotData.initialize(true);
            AutoPilotData.write(1, 120.5, 2, 9000, 3, 4, 5, 6, 7, 4.5, -2.5, 8, 9, 10, 270, 275, 11, 12, 13, 14.5,
                15, 16, -800, 17, 18, 19, 20, 21, 22, 3.25, -1.75);
            AutoPilotData.data = null;

            var read = AutoPilotData.read();

            Assert.Equal(9000, read.AltitudeSelected);
            Assert.Equal(275, read.HeadingSelectedPilot);
            Assert.Equal(16, read.VNavHold);
            Assert.Equal(-800, read.VerticalSpeedSelected);
            Assert.Equal(-1.75, read.RollCommanded);
        }

        [Fact]
        public void ReadWithoutAViewReturnsTheCachedRecord()
        {
            AutoPilotData.initialize();
            AutoPilotData.mmvStreamData = null;

            Assert.Same(AutoPilotData.data, AutoPilotData.read());
        }
    }
}
