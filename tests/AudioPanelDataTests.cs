using Xunit;

namespace MemoryMap.Tests
{
    public class AudioPanelDataTests
    {
        [Fact]
        public void WrittenSelectionsAreReadBackFromTheMap()
        {
            AudioPanelData.openOrCreate();
            AudioPanelData.initialize(true);
            AudioPanelData.write(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12);
            AudioPanelData.data = null;

            var read = AudioPanelData.read();

            Assert.Equal(3, read.COMSelected);
            Assert.Equal(9, read.MRKROn);
            Assert.Equal(12, read.InnerMarker);
        }

        [Fact]
        public void ReadWithoutAViewReturnsTheCachedRecord()
        {
            AudioPanelData.initialize();
            AudioPanelData.mmvStreamData = null;

            Assert.Same(AudioPanelData.data, AudioPanelData.read());
        }
    }
}
