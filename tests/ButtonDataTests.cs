using Xunit;

namespace MemoryMap.Tests
{
    public class ButtonDataTests
    {
        [Fact]
        public void NewerPressReplacesOlderOneAndRemoveClearsIt()
        {
            ButtonData.openOrCreate();
            ButtonData.initialize(true);
            ButtonData.addButtonPress("NAV1");
            ButtonData.addButtonPress("HDG");
            ButtonData.data = null;

            Assert.Equal("HDG", ButtonData.getButtonPress());
            // Reading leaves the press pending.
            Assert.Equal("HDG", ButtonData.getButtonPress());

            ButtonData.removeButtonPress();
            ButtonData.data = null;

            Assert.Equal("", ButtonData.getButtonPress());
        }
    }
}
