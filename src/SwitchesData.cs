/*
 * Shares switch, light, engine-control and flap state with another process through a named
 * 2048-byte shared memory region that holds one serialized Values object. openOrCreate must run
 * first to attach the view. After that, initialize(true) publishes a zeroed state, write publishes
 * caller values and read pulls back whatever the other side last wrote. Each method rewinds the
 * single static view stream to offset 0 before reading or serializing, since all of them share its
 * position.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap {
    public class SwitchesData {
        public static MemoryMappedFile mmfData;
        /// <summary>
        /// Holds the last state this process set or decoded. read swaps in a new instance, so
        /// references taken earlier keep the older values.
        /// </summary>
        public static Values data;
        public static MemoryMappedViewStream mmvStreamData;

        /// <summary>
        /// Its Binder is a ValuesBinder for this class's own Values type, kept apart from the other
        /// stores' formatters.
        /// </summary>
        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };

        public static void openOrCreate() {
            try {
                // Uses the same capacity as the radio store. A failure here, for example from
                // CreateViewStream, is swallowed and leaves read returning the cached snapshot.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750381), 2048, MemoryMappedFileAccess.ReadWrite);
                mmvStreamData = mmfData.CreateViewStream(0, 2048);
            } catch {
            }
        }

        /// <summary>
        /// Resets locally only, so the shared image keeps whatever was last published.
        /// </summary>
        public static void initialize() {
            initialize(false);
        }

        /// <summary>
        /// Ratios, flap values, carb heat and cowl flaps are doubles and the rest are ints, and all
        /// are reset to 0 here.
        /// </summary>
        public static void initialize(bool writeToMM) {
            try {
                data = new Values();

                data.AltStaticAirRatio = 0;
                data.BeaconLightsOn = 0;
                data.ClutchEngage = 0;
                data.Engine1CarbHeat = 0;
                data.Engine1CowlFlaps = 0;
                data.Engine1FuelPumpOn = 0;
                data.Engine1GovernorOn = 0;
                data.Engine1IgnitionKey = 0;
                data.Engine2CarbHeat = 0;
                data.Engine2CowlFlaps = 0;
                data.Engine2FuelPumpOn = 0;
                data.Engine2GovernorOn = 0;
                data.Engine2IgnitionKey = 0;
                data.Engine3CarbHeat = 0;
                data.Engine3CowlFlaps = 0;
                data.Engine3FuelPumpOn = 0;
                data.Engine3GovernorOn = 0;
                data.Engine3IgnitionKey = 0;
                data.Engine4CarbHeat = 0;
                data.Engine4CowlFlaps = 0;
                data.Engine4FuelPumpOn = 0;
                data.Engine4GovernorOn = 0;
                data.Engine4IgnitionKey = 0;
                data.FlapHandlePosition = 0;
                data.FlapDeployRatio = 0;
                data.LandingLightsOn = 0;
                data.NavigationLightsOn = 0;
                data.ParkingBrakeRatio = 0;
                data.PitotHeatPilotOn = 0;
                data.PitotHeatCopilotOn = 0;
                data.StrobeLightsOn = 0;
                data.TaxiLightsOn = 0;
                data.PropDeIceOn = 0;
                data.WindowDeIceOn = 0;
                data.BootDeIceOn = 0;
                data.PropSyncOn = 0;
                data.RotorBrake = 0;
                data.GearHandle = 0;

                // Seek and Serialize run only when requested, so initialize(false) works without a
                // view.
                if (writeToMM) {
                    mmvStreamData.Seek(0, SeekOrigin.Begin);

                    formatter.Serialize(mmvStreamData, data);
                }
            } catch {
            }
        }

        public static Values read() {
            // CanRead becomes false once the view stream is disposed, and null means openOrCreate
            // never produced a view; both cases skip decoding.
            if (mmvStreamData != null && mmvStreamData.CanRead) {
                try {
                    byte[] buf = new byte[2048];

                    mmvStreamData.Seek(0, SeekOrigin.Begin);

                    mmvStreamData.Read(buf, 0, 2048);

                    // A decode failure, including a result that is not a Values, keeps the
                    // previous snapshot.
                    data = (Values)formatter.Deserialize(new MemoryStream(buf));
                } catch {
                }
            }

            return data;
        }

        /// <summary>
        /// altstaticairratio is the last parameter yet the first field assigned. Arguments bind by
        /// position, so a misordered call compiles and publishes the wrong switch.
        /// </summary>
        public static void write(int beaconlights, int clutchengage, double e1carbheat, double e1cowlflaps, int e1fuelpump, int e1governor, int e1ignitionkey, double e2carbheat, double e2cowlflaps, int e2fuelpump, int e2governor, int e2ignitionkey, double e3carbheat, double e3cowlflaps, int e3fuelpump, int e3governor, int e3ignitionkey, double e4carbheat, double e4cowlflaps, int e4fuelpump, int e4governor, int e4ignitionkey, double flaphandlepos, double flapsdeployratio, int landinglightson, int navigationlightson, double parkingbrakeratio, int pitotheatpiloton, int pitotheatcopiloton, int strobeson, int taxilightson, int propdeice, int windowsdeice, int bootdeice, int propsync, int rotorbrake, int gearhandle, double altstaticairratio) {
            try {
                // Throws if data is null, which ends the call before anything is published.
                data.AltStaticAirRatio = altstaticairratio;
                data.BeaconLightsOn = beaconlights;
                data.ClutchEngage = clutchengage;
                data.Engine1CarbHeat = e1carbheat;
                data.Engine1CowlFlaps = e1cowlflaps;
                data.Engine1FuelPumpOn = e1fuelpump;
                data.Engine1GovernorOn = e1governor;
                data.Engine1IgnitionKey = e1ignitionkey;
                data.Engine2CarbHeat = e2carbheat;
                data.Engine2CowlFlaps = e2cowlflaps;
                data.Engine2FuelPumpOn = e2fuelpump;
                data.Engine2GovernorOn = e2governor;
                data.Engine2IgnitionKey = e2ignitionkey;
                data.Engine3CarbHeat = e3carbheat;
                data.Engine3CowlFlaps = e3cowlflaps;
                data.Engine3FuelPumpOn = e3fuelpump;
                data.Engine3GovernorOn = e3governor;
                data.Engine3IgnitionKey = e3ignitionkey;
                data.Engine4CarbHeat = e4carbheat;
                data.Engine4CowlFlaps = e4cowlflaps;
                data.Engine4FuelPumpOn = e4fuelpump;
                data.Engine4GovernorOn = e4governor;
                data.Engine4IgnitionKey = e4ignitionkey;
                data.FlapHandlePosition = flaphandlepos;
                data.FlapDeployRatio = flapsdeployratio;
                data.LandingLightsOn = landinglightson;
                data.NavigationLightsOn = navigationlightson;
                data.ParkingBrakeRatio = parkingbrakeratio;
                data.PitotHeatPilotOn = pitotheatpiloton;
                data.PitotHeatCopilotOn = pitotheatcopiloton;
                data.StrobeLightsOn = strobeson;
                data.TaxiLightsOn = taxilightson;
                data.PropDeIceOn = propdeice;
                data.WindowDeIceOn = windowsdeice;
                data.BootDeIceOn = bootdeice;
                data.PropSyncOn = propsync;
                data.RotorBrake = rotorbrake;
                data.GearHandle = gearhandle;

                // Returns to offset 0 so this image replaces the earlier one at the spot read
                // decodes from.
                mmvStreamData.Seek(0, SeekOrigin.Begin);

                // The image must fit within the 2048-byte view, because a write past its end
                // throws and is swallowed.
                formatter.Serialize(mmvStreamData, data);
            } catch {
            }
        }

        /// <summary>
        /// Marked Serializable for BinaryFormatter, and both programs must agree on these field
        /// names and types to exchange state.
        /// </summary>
        [Serializable]
        public class Values {
            public double AltStaticAirRatio;
            public int BeaconLightsOn;
            public int ClutchEngage;
            public double Engine1CarbHeat;
            public double Engine1CowlFlaps;
            public int Engine1FuelPumpOn;
            public int Engine1GovernorOn;
            public int Engine1IgnitionKey;
            public double Engine2CarbHeat;
            public double Engine2CowlFlaps;
            public int Engine2FuelPumpOn;
            public int Engine2GovernorOn;
            public int Engine2IgnitionKey;
            public double Engine3CarbHeat;
            public double Engine3CowlFlaps;
            public int Engine3FuelPumpOn;
            public int Engine3GovernorOn;
            public int Engine3IgnitionKey;
            public double Engine4CarbHeat;
            public double Engine4CowlFlaps;
            public int Engine4FuelPumpOn;
            public int Engine4GovernorOn;
            public int Engine4IgnitionKey;
            public double FlapHandlePosition;
            public double FlapDeployRatio;
            public int LandingLightsOn;
            public int NavigationLightsOn;
            public double ParkingBrakeRatio;
            public int PitotHeatPilotOn;
            public int PitotHeatCopilotOn;
            public int StrobeLightsOn;
            public int TaxiLightsOn;
            public int PropDeIceOn;
            public int WindowDeIceOn;
            public int BootDeIceOn;
            public int PropSyncOn;
            public int RotorBrake;
            public int GearHandle;
        }
    }
}
