using Xunit;

namespace MemoryMap.Tests
{
    public class FuelDataTests
    {
        [Fact]
        public void WrittenFuelStateIsReadBackFromTheMap()
        {
            FuelData.openOrCreate();
            FuelData.initialize(true);
            // Each argument carries its own position.
            FuelData.write(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21);
            FuelData.data = null;

            var read = FuelData.read();

            Assert.Equal(16, read.FuelQty8);
            Assert.Equal(18, read.FuelTankSelectorC172);
            Assert.Equal(19, read.FuelCutOffSelector);
            Assert.Equal(21, read.TotalFuelUsed);
        }
    }
}
