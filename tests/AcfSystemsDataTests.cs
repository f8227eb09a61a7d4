using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace MemoryMap.Tests
{
    public class AcfSystemsDataTests
    {
        [Fact]
        public void WrittenSystemsAreReadBackFromTheMap()
        {
            AcfSystemsData.openOrCreate();
            AcfSystemsData.initialize(true);
            // Each argument is 100 plus its position, 1 to 49.
            AcfSystemsData.write(101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 111, 112, 113, 114, 115, 116, 117,
                118, 119, 120, 121, 122, 123, 124, 125, 126, 127, 128, 129, 130, 131, 132, 133, 134, 135, 136, 137,
                138, 139, 140, 141, 142, 143, 144, 145, 146, 147, 148, 149);
            AcfSystemsData.data = null;

            var read = AcfSystemsData.read();

            Assert.Equal(101, read.AvionicsPowerOn);
            Assert.Equal(104, read.Battery1Volts);
            Assert.Equal(138, read.RighBrakePress);
            Assert.Equal(147, read.APUAmps);
            Assert.Equal(148, read.APUEGT);
            Assert.Equal(149, read.AvionicsPower2On);
        }

        [Fact]
        public void RecordOfAnotherTypeIsRefused()
        {
            var other = new MemoryStream();
            new BinaryFormatter().Serialize(other, new GPSData.Values { Elevation = 9999 });
            other.Seek(0, SeekOrigin.Begin);

            Assert.Throws<SerializationException>(() => AcfSystemsData.formatter.Deserialize(other));
        }
    }
}
