using Xunit;

namespace MemoryMap.Tests
{
    public class RadioDataTests
    {
        [Fact]
        public void WrittenRadiosAreReadBackFromTheMap()
        {
            RadioData.openOrCreate();
            RadioData.initialize(true);
            // Each argument carries its own position.
            RadioData.write(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24,
                25, 26, 27, 28, 29, 30, 31, 32, 33);
            RadioData.data = null;

            var read = RadioData.read();

            Assert.Equal(7, read.COM1);
            Assert.Equal(16, read.COM2STBY_833);
            Assert.Equal(29, read.NAV2STBY);
            Assert.Equal(33, read.XPNDR);
        }
    }
}
