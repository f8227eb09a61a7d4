using Xunit;

namespace MemoryMap.Tests
{
    public class FlightDataTests
    {
        [Fact]
        public void WrittenFlightRecordIsReadBackFromTheMap()
        {
            FlightData.openOrCreate();
            FlightData.initialize(true);
            FlightData.write(5500, 5510, 0.5, 0.6, 29.8, 29.7, 140, 141, 90, 91, 2.5, 2.6, -3.5, -3.6,
                0.1, 1.5, 1.6, 700, 710, 8000, 4.5, 150, 145, 1.1, 1.2, 0.22, 0.23, 92, 93, 94, 95,
                96, 200, 0.01, 0.3, 400, 410, 1, 0, 1200, 1210, 4.2, 1.05, 0.4, 0.05, -0.1, 0.02,
                0.25, 1, 0.9, 0.8, 0.15, 0, 1, 250, 300, 1, 0, 0.7, 1.8, 10.5, 10.6, 11.5, 11.6, 12.5,
                12.6, 13.5, 13.6);
            FlightData.data = null;

            var read = FlightData.read();

            Assert.Equal(5500, read.AltitudePilot);
            Assert.Equal(29.8, read.BarometerPilot);
            Assert.Equal(140, read.IndicatedAirspeedPilot);
            Assert.Equal(95, read.AHARSHeadingCopilot);
            Assert.Equal(10.6, read.AHARSRollCopilot);
            Assert.Equal(11.5, read.AHARSPitchPilot);
            Assert.Equal(13.6, read.ElectricPitchCopilot);
        }
    }
}
