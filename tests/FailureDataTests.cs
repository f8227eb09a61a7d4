using Xunit;

namespace MemoryMap.Tests
{
    public class FailureDataTests
    {
        [Fact]
        public void WrittenFailuresAreReadBackFromTheMap()
        {
            FailureData.openOrCreate();
            FailureData.initialize(true);
            // Each argument carries its own position.
            FailureData.write(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24,
                25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38);
            FailureData.data = null;

            var read = FailureData.read();

            Assert.Equal(8, read.ElectricalSystem);
            Assert.Equal(20, read.Engine4Starter);
            Assert.Equal(37, read.VerticalSpeedIndicator);
            Assert.Equal(38, read.DirectionalGyro);
        }
    }
}
