using Xunit;

namespace MemoryMap.Tests
{
    public class EFISPageDataTests
    {
        [Fact]
        public void PagesStartAtOneAndSetPagesAreReadBackFromTheMap()
        {
            EFISPageData.openOrCreate();
            EFISPageData.initialize(true);
            EFISPageData.data = null;
            Assert.Equal(1, EFISPageData.getCurrentEFISPage(1));

            EFISPageData.setCurrentEFISPage(3, 4);
            EFISPageData.setCurrentEFISPage(10, 7);
            EFISPageData.data = null;

            Assert.Equal(4, EFISPageData.getCurrentEFISPage(3));
            Assert.Equal(7, EFISPageData.getCurrentEFISPage(10));
            Assert.Equal(1, EFISPageData.getCurrentEFISPage(1));
        }

        [Fact]
        public void DisplayOutsideOneToTenReadsZeroAndChangesNoPage()
        {
            EFISPageData.openOrCreate();
            EFISPageData.initialize(true);
            EFISPageData.setCurrentEFISPage(0, 9);
            EFISPageData.setCurrentEFISPage(11, 9);
            EFISPageData.data = null;

            Assert.Equal(0, EFISPageData.getCurrentEFISPage(0));
            Assert.Equal(0, EFISPageData.getCurrentEFISPage(11));
            for (int display = 1; display <= 10; display++)
            {
                Assert.Equal(1, EFISPageData.getCurrentEFISPage(display));
            }
        }
    }
}
