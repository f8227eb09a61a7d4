using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace MemoryMap.Tests
{
    public class AIAircraftDataTests
    {
        [Fact]
        public void EachSlotIsWrittenAndReadBackFromTheMap()
        {
            AIAircraftData.openOrCreate();
            AIAircraftData.initialize(true);
            AIAircraftData.write(0, 1500, 47.1, 8.5, 120, 130, 140);
            AIAircraftData.write(18, 2500, 48.2, 9.6, 220, 230, 240);
            AIAircraftData.data = null;

            var read = AIAircraftData.read();

            Assert.Equal(1500, read.Elevation[0]);
            Assert.Equal(8.5, read.Longitude[0]);
            Assert.Equal(48.2, read.Latitude[18]);
            Assert.Equal(240, read.Speed3[18]);
            Assert.Equal(0, read.Elevation[1]);
        }

        [Fact]
        public void IndexOutsideTheSlotsStoresNothing()
        {
            AIAircraftData.openOrCreate();
            AIAircraftData.initialize(true);
            AIAircraftData.write(-1, 1500, 47.1, 8.5, 120, 130, 140);
            AIAircraftData.write(19, 2500, 48.2, 9.6, 220, 230, 240);
            AIAircraftData.data = null;

            var read = AIAircraftData.read();

            Assert.Equal(19, read.Elevation.Length);
            Assert.All(read.Elevation, e => Assert.Equal(0, e));
            Assert.All(read.Speed3, s => Assert.Equal(0, s));
        }

        [Fact]
        public void RecordOfAnotherTypeIsRefused()
        {
            var other = new MemoryStream();
            new BinaryFormatter().Serialize(other, new GPSData.Values { Elevation = 9999 });
            other.Seek(0, SeekOrigin.Begin);

            Assert.Throws<SerializationException>(() => AIAircraftData.formatter.Deserialize(other));
        }
    }
}
