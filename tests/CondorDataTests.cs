using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace MemoryMap.Tests
{
    public class CondorDataTests
    {
        private static void WriteFlight()
        {
            CondorData.openOrCreate();
            CondorData.initialize(true);
            CondorData.write(3600, 95, 1450, 2.5, 2.25, 1.5, 1.75, 270, 0.1, 3, -12, 268, 0.2, 6.5, 0.3, 0.4, 0.5, 1.2, 123.5);
        }

        [Fact]
        public void WrittenFlightIsReadBackFromTheMap()
        {
            WriteFlight();
            CondorData.data = null;

            var read = CondorData.read();

            Assert.Equal(95, read.Airspeed);
            Assert.Equal(1450, read.Altitude);
            Assert.Equal(-12, read.Bank);
            Assert.Equal(123.5, read.RadioFreq);
        }

        [Fact]
        public void RecordOfAnotherTypeIsRefusedAndLastGoodRecordKept()
        {
            WriteFlight();
            var good = CondorData.read();

            using (var map = MemoryMappedFile.OpenExisting("CondorData"))
            using (var view = map.CreateViewStream(0, 2048))
            {
                new BinaryFormatter().Serialize(view, new GPSData.Values { Elevation = 9999 });
                view.Seek(0, SeekOrigin.Begin);
                Assert.Throws<SerializationException>(() => CondorData.formatter.Deserialize(view));
            }

            var read = CondorData.read();

            Assert.Same(good, read);
            Assert.Equal(1450, read.Altitude);
        }
    }
}
