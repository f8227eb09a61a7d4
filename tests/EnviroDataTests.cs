using Xunit;

namespace MemoryMap.Tests
{
    public class EnviroDataTests
    {
        [Fact]
        public void WrittenEnvironmentIsReadBackFromTheMap()
        {
            EnviroData.openOrCreate();
            EnviroData.initialize(true);
            // Each argument carries its own position.
            EnviroData.write(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19);
            EnviroData.data = null;

            var read = EnviroData.read();

            Assert.Equal(7, read.IsDark);
            Assert.Equal(12, read.OutsideTempF);
            Assert.Equal(18, read.ZuluTimeSeconds);
            Assert.Equal(19, read.ElapsedTime);
        }
    }
}
