using Xunit;

namespace MemoryMap.Tests
{
    public class AnnunciatorDataTests
    {
        [Fact]
        public void WrittenLightsAreReadBackFromTheMap()
        {
            AnnunciatorData.openOrCreate();
            AnnunciatorData.initialize(true);
            // Each argument carries its own position, 1 to 117.
            AnnunciatorData.write(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20,
                21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40,
                41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60,
                61, 62, 63, 64, 65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80,
                81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 93, 94, 95, 96, 97, 98, 99, 100,
                101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 111, 112, 113, 114, 115, 116, 117);
            AnnunciatorData.data = null;

            var read = AnnunciatorData.read();

            Assert.Equal(27, read.Engine2OilTempHigh);
            Assert.Equal(64, read.MasterWarning);
            Assert.Equal(71, read.LightTaxiOn);
            Assert.Equal(72, read.LightNavigationOn);
            Assert.Equal(75, read.DeIceBootsOn);
            Assert.Equal(78, read.CWL1);
            Assert.Equal(117, read.CWL40);
        }

        [Fact]
        public void ReadWithoutAViewReturnsTheCachedRecord()
        {
            AnnunciatorData.initialize();
            AnnunciatorData.mmvStreamData = null;

            Assert.Same(AnnunciatorData.data, AnnunciatorData.read());
        }
    }
}
