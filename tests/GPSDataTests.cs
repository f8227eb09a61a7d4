using Xunit;

namespace MemoryMap.Tests
{
    public class GPSDataTests
    {
        private static void WritePosition()
        {
            GPSData.openOrCreate();
            GPSData.initialize(true);
            GPSData.write(1200, 47.5, 8.25, 90, "ZRH", 45, 225, 12.5);
        }

        [Fact]
        public void WrittenPositionIsReadBackFromTheMap()
        {
            WritePosition();
            GPSData.data = null;

            var read = GPSData.read();

            Assert.Equal(47.5, read.Latitude);
            Assert.Equal("ZRH", read.NAVID);
            Assert.Equal(45, read.GPSBRG);
            Assert.Equal(225, read.GPSRAD);
            Assert.Equal(12.5, read.GPSDIS);
        }

        [Fact]
        public void WriteWithoutARecordLeavesTheMapAsItWas()
        {
            WritePosition();
            GPSData.data = null;
            GPSData.write(300, 1, 2, 180, "BSL", 3, 4, 5);

            var read = GPSData.read();

            Assert.Equal(1200, read.Elevation);
            Assert.Equal("ZRH", read.NAVID);
        }
    }
}
