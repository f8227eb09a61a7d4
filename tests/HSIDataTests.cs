using Xunit;

namespace MemoryMap.Tests
{
    public class HSIDataTests
    {
        private static void WriteCourse()
        {
            HSIData.openOrCreate();
            HSIData.initialize(true);
            // Each argument carries its own position.
            HSIData.write(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25);
        }

        [Fact]
        public void WrittenCourseIsReadBackFromTheMap()
        {
            WriteCourse();
            HSIData.data = null;

            var read = HSIData.read();

            Assert.Equal(2, read.CRSPilot);
            Assert.Equal(13, read.BRGCopilot);
            Assert.Equal(23, read.ArrowSGL);
            Assert.Equal(24, read.ArrowDBL);
            Assert.Equal(25, read.Arc);
        }

        [Fact]
        public void InitializeResetsTheLocalCopyAndOnlyWithTrueTheMap()
        {
            WriteCourse();

            HSIData.initialize();
            Assert.Equal(0, HSIData.data.Arc);
            Assert.Equal(1, HSIData.data.GSPilot);
            Assert.Equal(25, HSIData.read().Arc);

            HSIData.initialize(true);
            HSIData.data = null;
            var read = HSIData.read();

            Assert.Equal(0, read.Arc);
            Assert.Equal(1, read.GSPilot);
        }
    }
}
