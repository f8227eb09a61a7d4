using Xunit;

namespace MemoryMap.Tests
{
    public class EngineDataTests
    {
        [Fact]
        public void WrittenEngineRecordIsReadBackFromTheMap()
        {
            EngineData.openOrCreate();
            EngineData.initialize(true);
            // Each argument carries its own position.
            EngineData.write(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24,
                25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46,
                47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68,
                69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90,
                91, 92, 93, 94, 95, 96, 97);
            EngineData.data = null;

            var read = EngineData.read();

            Assert.Equal(18, read.HobbsMinutes);
            Assert.Equal(54, read.RPMProp1);
            Assert.Equal(58, read.RPMEngine1);
            Assert.Equal(68, read.Engine1Running);
            Assert.Equal(93, read.PropMaxRPM);
            Assert.Equal(97, read.BleedSOV4);
        }
    }
}
