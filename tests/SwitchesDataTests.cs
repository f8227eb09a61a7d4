using Xunit;

namespace MemoryMap.Tests
{
    public class SwitchesDataTests
    {
        [Fact]
        public void WrittenSwitchesAreReadBackFromTheMap()
        {
            SwitchesData.openOrCreate();
            SwitchesData.initialize(true);
            // Each argument carries its own position.
            SwitchesData.write(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24,
                25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38);
            // Clearing data before read means the asserted values must come back through read.
            SwitchesData.data = null;

            var read = SwitchesData.read();

            // Each value equals its argument position, so these check the 1st, 22nd, 37th and 38th
            // arguments.
            Assert.Equal(1, read.BeaconLightsOn);
            Assert.Equal(22, read.Engine4IgnitionKey);
            Assert.Equal(37, read.GearHandle);
            Assert.Equal(38, read.AltStaticAirRatio);
        }
    }
}
