using Xunit;

namespace MemoryMap.Tests
{
    public class NavigationDataTests
    {
        [Fact]
        public void WrittenNavigationIsReadBackFromTheMap()
        {
            NavigationData.openOrCreate();
            NavigationData.initialize(true);
            // Each argument but the four IDs carries its own position.
            NavigationData.write(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, "ZUE", 21, 22, 23,
                24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, "KLO", 37, 38, 39, "HOC", "WIL", 42);
            NavigationData.data = null;

            var read = NavigationData.read();

            Assert.Equal(7, read.DMESRC);
            Assert.Equal("ZUE", read.N1ID);
            Assert.Equal(39, read.N2TYP);
            Assert.Equal("WIL", read.NDB2ID);
            Assert.Equal(42, read.CommandedCourse);
        }
    }
}
