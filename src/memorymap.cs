/*
 * Shares cockpit state between processes through named memory-mapped blocks, one per group:
 * annunciator lights, audio panel selections, autopilot modes and values, and a single pending
 * button name. The first three classes follow the same pattern. openOrCreate maps the block and
 * keeps a view stream in static fields, and initialize builds a zeroed Values object in the static
 * data field and can publish it. write copies its arguments into that object and serializes it
 * with BinaryFormatter at offset 0, while read deserializes the block back into data. Calls must
 * come in that order, because write and initialize(true) use the stream and write uses data
 * without checking either; every public method swallows failures in an empty catch, so the earlier
 * state stays in place. ButtonData instead reloads the block before each change, so separate
 * processes can post, fetch and clear one button name.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap
{
    /// <summary>
    /// Holds the annunciator and caution-light state, shared through a 4096-byte block.
    /// </summary>
    public class AnnunciatorData
    {
        /// <summary>
        /// Keeping this reference holds this process's handle to the named mapping open for as long
        /// as the class is loaded.
        /// </summary>
        public static MemoryMappedFile mmfData = null;
        /// <summary>
        /// The last values written by this process or decoded by read. It is null until initialize
        /// runs or a read succeeds, and write dereferences it without checking.
        /// </summary>
        public static Values data = null;
        /// <summary>
        /// This is a view over the first 4096 bytes of the mapping. It stays null if openOrCreate
        /// was never called or failed; read checks for that, while initialize(true) and write throw
        /// into their own catch blocks instead.
        /// </summary>
        public static MemoryMappedViewStream mmvStreamData = null;
        /// <summary>
        /// A single formatter serves both directions. Its Binder, built with this class's Values
        /// type, is the hook BinaryFormatter consults to resolve type names while deserializing.
        /// </summary>
        public static BinaryFormatter formatter = new BinaryFormatter() { Binder = new ValuesBinder(typeof(Values)) };

        /// <summary>
        /// The whole object is serialized as one graph that records its fields by name, so every
        /// process sharing this block needs the same field set in this class.
        /// </summary>
        [Serializable()]
        public class Values
        {
            /// <summary>
            /// Each field is an int copied unchanged from write, with no range check, so the
            /// meaning of nonzero values is left to the callers.
            /// </summary>
            public int AutoPilotDisconnect;
            public int AutoPilotTrimFail;
            public int CabinDoorOpen;
            public int CrossFeedOn;
            public int DeIceBootsOn;
            public int Engine1AutoFeatherArm;
            public int Engine1Chip;
            public int Engine1Fire;
            public int Engine1FuelPressLow;
            public int Engine1GeneratorOff;
            public int Engine1IceVaneExtended;
            public int Engine1IgniterOn;
            public int Engine1N1High;
            public int Engine1N1Low;
            public int Engine1OilPressLow;
            public int Engine1OilTempHigh;
            public int Engine1ReverserOn;
            public int Engine2AutoFeatherArm;
            public int Engine2Chip;
            public int Engine2Fire;
            public int Engine2FuelPressLow;
            public int Engine2GeneratorOff;
            public int Engine2IceVaneExtended;
            public int Engine2IgniterOn;
            public int Engine2N1High;
            public int Engine2N1Low;
            public int Engine2OilTempHigh;
            public int Engine2OilPressLow;
            public int Engine2ReverserOn;
            public int Engine3AutoFeatherArm;
            public int Engine3Chip;
            public int Engine3Fire;
            public int Engine3FuelPressLow;
            public int Engine3GeneratorOff;
            public int Engine3IceVaneExtended;
            public int Engine3IgniterOn;
            public int Engine3N1High;
            public int Engine3N1Low;
            public int Engine3OilPressLow;
            public int Engine3OilTempHigh;
            public int Engine3ReverserOn;
            public int Engine4AutoFeatherArm;
            public int Engine4Chip;
            public int Engine4Fire;
            public int Engine4FuelPressLow;
            public int Engine4GeneratorOff;
            public int Engine4IceVaneExtended;
            public int Engine4IgniterOn;
            public int Engine4N1High;
            public int Engine4N1Low;
            public int Engine4OilPressLow;
            public int Engine4OilTempHigh;
            public int Engine4ReverserOn;
            public int ExternalPowerOn;
            public int GearWarning;
            public int HydrPressure;
            public int Ice;
            public int Inverter1Off;
            public int Inverter2Off;
            public int InverterFailed;
            public int LightBeaconOn;
            public int LightLandingOn;
            public int LightNavigationOn;
            public int LightStrobeOn;
            public int LightTaxiOn;

            public int LowFuel;
            public int LowVacuum;
            public int LowVoltage;
            public int MasterCaution;
            public int MasterWarning;
            public int PitotHeatOff;
            public int PropSyncOn;
            public int PropHeatOn;
            public int RotorHigh;
            public int RotorLow;
            public int StallWarning;
            public int WindowHeatOn;
            /// <summary>
            /// CWL1 to CWL40 are numbered slots filled from the parameters cwl1 to cwl40 of write,
            /// in matching order.
            /// </summary>
            public int CWL1;
            public int CWL2;
            public int CWL3;
            public int CWL4;
            public int CWL5;
            public int CWL6;
            public int CWL7;
            public int CWL8;
            public int CWL9;
            public int CWL10;
            public int CWL11;
            public int CWL12;
            public int CWL13;
            public int CWL14;
            public int CWL15;
            public int CWL16;
            public int CWL17;
            public int CWL18;
            public int CWL19;
            public int CWL20;
            public int CWL21;
            public int CWL22;
            public int CWL23;
            public int CWL24;
            public int CWL25;
            public int CWL26;
            public int CWL27;
            public int CWL28;
            public int CWL29;
            public int CWL30;
            public int CWL31;
            public int CWL32;
            public int CWL33;
            public int CWL34;
            public int CWL35;
            public int CWL36;
            public int CWL37;
            public int CWL38;
            public int CWL39;
            public int CWL40;
        }

        /// <summary>
        /// Must run before initialize(true), write or read can reach shared memory. Calling it in
        /// several processes with the same name connects them to the same block.
        /// </summary>
        public static void openOrCreate()
        {
            try
            {
                // The Global\ prefix puts the mapping in the Windows namespace shared across
                // sessions. The 4096 capacity only applies when this call creates the mapping; if
                // another process created it first, the existing mapping is opened as it is.
                mmfData = MemoryMappedFile.CreateOrOpen(@"Global\{B5769111-AB21-4e97-88FF-CACAA4A5F7D5}", 4096, MemoryMappedFileAccess.ReadWrite);
                // The view starts at offset 0, which is the position every Seek below returns to.
                // If mapping or viewing throws, mmvStreamData keeps its previous value, which is
                // null on the first call.
                mmvStreamData = mmfData.CreateViewStream(0, 4096);
            }
            catch
            { }
        }

        /// <summary>
        /// Resets only the local copy; shared memory is not touched.
        /// </summary>
        public static void initialize()
        {
            initialize(false);
        }

        /// <summary>
        /// Passing true also publishes the zeroed object, clearing whatever another process last
        /// wrote to the block.
        /// </summary>
        public static void initialize(bool writeToMM)
        {
            try
            {
                // A new Values already has every int at 0, so the assignments below restate the
                // default and give a single place to set other start values.
                data = new Values();
                data.AutoPilotDisconnect = 0;
                data.AutoPilotTrimFail = 0;
                data.CabinDoorOpen = 0;
                data.CrossFeedOn = 0;
                data.Engine1AutoFeatherArm = 0;
                data.Engine1Chip = 0;
                data.Engine1Fire = 0;
                data.Engine1FuelPressLow = 0;
                data.Engine1GeneratorOff = 0;
                data.Engine1IceVaneExtended = 0;
                data.Engine1IgniterOn = 0;
                data.Engine1N1High = 0;
                data.Engine1N1Low = 0;
                data.Engine1OilPressLow = 0;
                data.Engine1OilTempHigh = 0;
                data.Engine1ReverserOn = 0;
                data.Engine2AutoFeatherArm = 0;
                data.Engine2Chip = 0;
                data.Engine2Fire = 0;
                data.Engine2FuelPressLow = 0;
                data.Engine2GeneratorOff = 0;
                data.Engine2IceVaneExtended = 0;
                data.Engine2IgniterOn = 0;
                data.Engine2N1High = 0;
                data.Engine2N1Low = 0;
                data.Engine2OilTempHigh = 0;
                data.Engine2OilPressLow = 0;
                data.Engine2ReverserOn = 0;
                data.Engine3AutoFeatherArm = 0;
                data.Engine3Chip = 0;
                data.Engine3Fire = 0;
                data.Engine3FuelPressLow = 0;
                data.Engine3GeneratorOff = 0;
                data.Engine3IceVaneExtended = 0;
                data.Engine3IgniterOn = 0;
                data.Engine3N1High = 0;
                data.Engine3N1Low = 0;
                data.Engine3OilPressLow = 0;
                data.Engine3OilTempHigh = 0;
                data.Engine3ReverserOn = 0;
                data.Engine4AutoFeatherArm = 0;
                data.Engine4Chip = 0;
                data.Engine4Fire = 0;
                data.Engine4FuelPressLow = 0;
                data.Engine4GeneratorOff = 0;
                data.Engine4IceVaneExtended = 0;
                data.Engine4IgniterOn = 0;
                data.Engine4N1High = 0;
                data.Engine4N1Low = 0;
                data.Engine4OilPressLow = 0;
                data.Engine4OilTempHigh = 0;
                data.Engine4ReverserOn = 0;
                data.ExternalPowerOn = 0;
                data.GearWarning = 0;
                data.HydrPressure = 0;
                data.Ice = 0;
                data.Inverter1Off = 0;
                data.Inverter2Off = 0;
                data.InverterFailed = 0;
                data.LightBeaconOn = 0;
                data.LightLandingOn = 0;
                data.LightNavigationOn = 0;
                data.LightStrobeOn = 0;
                data.LightTaxiOn = 0;
                data.LowFuel = 0;
                data.LowVacuum = 0;
                data.LowVoltage = 0;
                data.MasterCaution = 0;
                data.MasterWarning = 0;
                data.PitotHeatOff = 0;
                data.PropSyncOn = 0;
                data.PropHeatOn = 0;
                data.RotorHigh = 0;
                data.RotorLow = 0;
                data.StallWarning = 0;
                data.WindowHeatOn = 0;
                data.DeIceBootsOn = 0;
                data.CWL1 = 0;
                data.CWL2 = 0;
                data.CWL3 = 0;
                data.CWL4 = 0;
                data.CWL5 = 0;
                data.CWL6 = 0;
                data.CWL7 = 0;
                data.CWL8 = 0;
                data.CWL9 = 0;
                data.CWL10 = 0;
                data.CWL11 = 0;
                data.CWL12 = 0;
                data.CWL13 = 0;
                data.CWL14 = 0;
                data.CWL15 = 0;
                data.CWL16 = 0;
                data.CWL17 = 0;
                data.CWL18 = 0;
                data.CWL19 = 0;
                data.CWL20 = 0;
                data.CWL21 = 0;
                data.CWL22 = 0;
                data.CWL23 = 0;
                data.CWL24 = 0;
                data.CWL25 = 0;
                data.CWL26 = 0;
                data.CWL27 = 0;
                data.CWL28 = 0;
                data.CWL29 = 0;
                data.CWL30 = 0;
                data.CWL31 = 0;
                data.CWL32 = 0;
                data.CWL33 = 0;
                data.CWL34 = 0;
                data.CWL35 = 0;
                data.CWL36 = 0;
                data.CWL37 = 0;
                data.CWL38 = 0;
                data.CWL39 = 0;
                data.CWL40 = 0;
                // With false, only data is reset. A process that only reads can use this without
                // overwriting the writer's state.
                if (writeToMM)
                {
                    // The view stream's position is left wherever the last Serialize or Read
                    // ended. Without this rewind, the payload would land after the old one, and
                    // readers that start at 0 would keep seeing stale values.
                    mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                    // Only the bytes of the new payload are overwritten. Anything past its end
                    // stays, but Deserialize stops at the end of the serialized graph, so those
                    // leftovers are not read. A payload that does not fit in the view makes
                    // Serialize throw, and the catch swallows it.
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns the freshly decoded block, or the previous data if the stream is missing or
        /// decoding fails. The result is null if neither initialize nor any read has succeeded in
        /// this process.
        /// </summary>
        public static Values read()
        {
            // Guards the case where openOrCreate was not called or failed, so read simply returns
            // the current data.
            if (mmvStreamData != null && mmvStreamData.CanRead)
            {
                try
                {
                    // The buffer matches the view size, so the whole block is copied regardless of
                    // how long the payload is.
                    var bytes = new byte[4096];
                    mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                    // Decoding works on this private copy, which gives a snapshot of the block at
                    // one moment. The view stream is left positioned past what was read.
                    mmvStreamData.Read(bytes, 0, 4096);
                    // If no process has serialized into the block yet, the bytes are not a valid
                    // payload. Deserialize then throws, and data keeps its earlier value.
                    data = (Values)formatter.Deserialize(new MemoryStream(bytes));
                }
                catch
                { }
            }
            return data;
        }

        /// <summary>
        /// The parameters are not in field order, so callers must follow this list. For example,
        /// the lights come as beacon, landing, taxi, navigation, strobe, then propheat, deiceboots,
        /// windowsheat, propsync; for engine 2, oilpress comes before oiltemp. Every field is
        /// overwritten, so values another process wrote are replaced even if read ran just before.
        /// </summary>
        public static void write(int autopilotdisc, int autopilottrimfail, int cabondooropen, int crossfeedon, int e1autofeatherarm, int e1chip, int e1fire, int e1fuelpresslow, int e1genoff,
            int e1icevane, int e1igniter, int e1n1high, int e1n1low, int e1oilpress, int e1oiltemp, int e1reverser,
            int e2autofeatherarm, int e2chip, int e2fire, int e2fuelpresslow, int e2genoff, int e2icevane, int e2igniter, int e2n1high, int e2n1low, 
            int e2oilpress, int e2oiltemp, int e2reverser, 
            int e3autofeatherarm, int e3chip, int e3fire, int e3fuelpresslow, int e3genoff, int e3icevane, int e3igniter, int e3n1high, int e3n1low, 
            int e3oilpress, int e3oiltemp, int e3reverser, 
            int e4autofeatherarm, int e4chip, int e4fire, int e4fuelpresslow, int e4genoff, int e4icevane, int e4igniter, int e4n1high, int e4n1low, 
            int e4oilpress, int e4oiltemp, int e4reverser, 
            int externalpower, int gearwarning, int hydrpressure, int ice, int inv1off, int inv2off, int invfailed, int lowfuel, 
            int lowvac, int lowvolts, int mastercaution, int masterwarning, int pitotheatoff, int rotorhigh, int rotorlow, int stallwarning,
            int lightsbeacon, int lightslanding, int lightstaxi, int lightsnavi, int lightsstrobe, int propheat, int deiceboots, int windowsheat, int propsync,
            int cwl1, int cwl2, int cwl3, int cwl4, int cwl5, int cwl6, int cwl7, int cwl8, int cwl9, int cwl10,
            int cwl11, int cwl12, int cwl13, int cwl14, int cwl15, int cwl16, int cwl17, int cwl18, int cwl19, int cwl20,
            int cwl21, int cwl22, int cwl23, int cwl24, int cwl25, int cwl26, int cwl27, int cwl28, int cwl29, int cwl30,
            int cwl31, int cwl32, int cwl33, int cwl34, int cwl35, int cwl36, int cwl37, int cwl38, int cwl39, int cwl40
            )
        {
            // If data is null because neither initialize nor a successful read has run, the first
            // assignment throws, the catch swallows it and nothing is published.
            try
            {
                data.AutoPilotDisconnect = autopilotdisc;
                data.AutoPilotTrimFail = autopilottrimfail;
                data.CabinDoorOpen = cabondooropen;
                data.CrossFeedOn = crossfeedon;
                data.DeIceBootsOn = deiceboots;
                data.Engine1AutoFeatherArm = e1autofeatherarm;
                data.Engine1Chip = e1chip;
                data.Engine1Fire = e1fire;
                data.Engine1FuelPressLow = e1fuelpresslow;
                data.Engine1GeneratorOff = e1genoff;
                data.Engine1IceVaneExtended = e1icevane;
                data.Engine1IgniterOn = e1igniter;
                data.Engine1N1High = e1n1high;
                data.Engine1N1Low = e1n1low;
                data.Engine1OilPressLow = e1oilpress;
                data.Engine1OilTempHigh = e1oiltemp;
                data.Engine1ReverserOn = e1reverser;
                data.Engine2AutoFeatherArm = e2autofeatherarm;
                data.Engine2Chip = e2chip;
                data.Engine2Fire = e2fire;
                data.Engine2FuelPressLow = e2fuelpresslow;
                data.Engine2GeneratorOff = e2genoff;
                data.Engine2IceVaneExtended = e2icevane;
                data.Engine2IgniterOn = e2igniter;
                data.Engine2N1High = e2n1high;
                data.Engine2N1Low = e2n1low;
                data.Engine2OilTempHigh = e2oiltemp;
                data.Engine2OilPressLow = e2oilpress;
                data.Engine2ReverserOn = e2reverser;
                data.Engine3AutoFeatherArm = e3autofeatherarm;
                data.Engine3Chip = e3chip;
                data.Engine3Fire = e3fire;
                data.Engine3FuelPressLow = e3fuelpresslow;
                data.Engine3GeneratorOff = e3genoff;
                data.Engine3IceVaneExtended = e3icevane;
                data.Engine3IgniterOn = e3igniter;
                data.Engine3N1High = e3n1high;
                data.Engine3N1Low = e3n1low;
                data.Engine3OilPressLow = e3oilpress;
                data.Engine3OilTempHigh = e3oiltemp;
                data.Engine3ReverserOn = e3reverser;
                data.Engine4AutoFeatherArm = e4autofeatherarm;
                data.Engine4Chip = e4chip;
                data.Engine4Fire = e4fire;
                data.Engine4FuelPressLow = e4fuelpresslow;
                data.Engine4GeneratorOff = e4genoff;
                data.Engine4IceVaneExtended = e4icevane;
                data.Engine4IgniterOn = e4igniter;
                data.Engine4N1High = e4n1high;
                data.Engine4N1Low = e4n1low;
                data.Engine4OilPressLow = e4oilpress;
                data.Engine4OilTempHigh = e4oiltemp;
                data.Engine4ReverserOn = e4reverser;
                data.ExternalPowerOn = externalpower;
                data.GearWarning = gearwarning;
                data.HydrPressure = hydrpressure;
                data.Ice = ice;
                data.Inverter1Off = inv1off;
                data.Inverter2Off = inv2off;
                data.InverterFailed = invfailed;
                data.LightBeaconOn = lightsbeacon;
                data.LightLandingOn = lightslanding;
                data.LightNavigationOn = lightsnavi;
                data.LightStrobeOn = lightsstrobe;
                data.LightTaxiOn = lightstaxi;
                data.LowFuel = lowfuel;
                data.LowVacuum = lowvac;
                data.LowVoltage = lowvolts;
                data.MasterCaution = mastercaution;
                data.MasterWarning = masterwarning;
                data.PitotHeatOff = pitotheatoff;
                data.PropHeatOn = propheat;
                data.PropSyncOn = propsync;
                data.RotorHigh = rotorhigh;
                data.RotorLow = rotorlow;
                data.StallWarning = stallwarning;
                data.WindowHeatOn = windowsheat;
                data.CWL1 = cwl1;
                data.CWL2 = cwl2;
                data.CWL3 = cwl3;
                data.CWL4 = cwl4;
                data.CWL5 = cwl5;
                data.CWL6 = cwl6;
                data.CWL7 = cwl7;
                data.CWL8 = cwl8;
                data.CWL9 = cwl9;
                data.CWL10 = cwl10;
                data.CWL11 = cwl11;
                data.CWL12 = cwl12;
                data.CWL13 = cwl13;
                data.CWL14 = cwl14;
                data.CWL15 = cwl15;
                data.CWL16 = cwl16;
                data.CWL17 = cwl17;
                data.CWL18 = cwl18;
                data.CWL19 = cwl19;
                data.CWL20 = cwl20;
                data.CWL21 = cwl21;
                data.CWL22 = cwl22;
                data.CWL23 = cwl23;
                data.CWL24 = cwl24;
                data.CWL25 = cwl25;
                data.CWL26 = cwl26;
                data.CWL27 = cwl27;
                data.CWL28 = cwl28;
                data.CWL29 = cwl29;
                data.CWL30 = cwl30;
                data.CWL31 = cwl31;
                data.CWL32 = cwl32;
                data.CWL33 = cwl33;
                data.CWL34 = cwl34;
                data.CWL35 = cwl35;
                data.CWL36 = cwl36;
                data.CWL37 = cwl37;
                data.CWL38 = cwl38;
                data.CWL39 = cwl39;
                data.CWL40 = cwl40;
                // Rewinds for the same reason as in initialize. The view stream's position is left
                // after the last write or read, and readers always decode from offset 0.
                mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);
            }
            catch 
            { 
            }
        }
    }

    /// <summary>
    /// Holds audio panel selector and marker state in a 2048-byte block, with the same open,
    /// initialize, write and read sequence as the annunciators.
    /// </summary>
    public class AudioPanelData
    {
        public static MemoryMappedFile mmfData = null;
        /// <summary>
        /// Null until initialize runs or read decodes a block; write dereferences it without
        /// checking.
        /// </summary>
        public static Values data = null;
        public static MemoryMappedViewStream mmvStreamData = null;
        /// <summary>
        /// The Binder is built with this class's Values type, so it differs from the binders of the
        /// other classes.
        /// </summary>
        public static BinaryFormatter formatter = new BinaryFormatter() { Binder = new ValuesBinder(typeof(Values)) };

        [Serializable()]
        public class Values
        {
            public int COM1On;
            public int COM2On;
            /// <summary>
            /// Stored as whatever int the caller passes; no set of allowed selections is enforced
            /// here.
            /// </summary>
            public int COMSelected;
            public int NAV1On;
            public int NAV2On;
            public int ADF1On;
            public int ADF2On;
            public int DMEOn;
            public int MRKROn;
            public int OuterMarker;
            public int MiddleMarker;
            public int InnerMarker;
        }

        /// <summary>
        /// Must run before publishing or reading, since initialize(true), write and read all go
        /// through mmvStreamData.
        /// </summary>
        public static void openOrCreate()
        {
            try
            {
                // The capacity of 2048 only applies when this call creates the mapping; an
                // existing mapping with this name is opened as it is.
                mmfData = MemoryMappedFile.CreateOrOpen(@"Global\{C765F5C6-9C61-4322-A609-611D53768CB2}", 2048, MemoryMappedFileAccess.ReadWrite);
                // If this throws, mmvStreamData keeps its previous value, null on the first call,
                // and read then returns the local data.
                mmvStreamData = mmfData.CreateViewStream(0, 2048);
            }
            catch
            { }
        }

        public static void initialize()
        {
            initialize(false);
        }

        /// <summary>
        /// With true, the zeroed object replaces whatever is currently in the shared block.
        /// </summary>
        public static void initialize(bool writeToMM)
        {
            try
            {
                data = new Values();
                data.COM1On = 0;
                data.COM2On = 0;
                data.COMSelected = 0;
                data.NAV1On = 0;
                data.NAV2On = 0;
                data.ADF1On = 0;
                data.ADF2On = 0;
                data.DMEOn = 0;
                data.MRKROn = 0;
                data.OuterMarker = 0;
                data.MiddleMarker = 0;
                data.InnerMarker = 0;
                // Publishing is optional, so a reading process can reset its local copy without
                // disturbing the writer.
                if (writeToMM)
                {
                    mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns the newly decoded block, or the previous data when the stream is missing or the
        /// bytes do not decode, including a block no process has written yet.
        /// </summary>
        public static Values read()
        {
            if (mmvStreamData != null && mmvStreamData.CanRead)
            {
                try
                {
                    // The buffer matches the 2048-byte view, so the whole block is copied before
                    // decoding.
                    var bytes = new byte[2048];
                    mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                    mmvStreamData.Read(bytes, 0, 2048);
                    data = (Values)formatter.Deserialize(new MemoryStream(bytes));
                }
                catch
                { }
            }
            return data;
        }

        /// <summary>
        /// Arguments map one-to-one, in order, onto the fields, and all of them are overwritten on
        /// every call.
        /// </summary>
        public static void write(int com1on, int com2on, int comsel, int nav1on, int nav2on, int adf1on, int adf2on, int dmeon, int mrkron, int outermarker, int middlemarker, int innermarker)
        {
            try
            {
                data.COM1On = com1on;
                data.COM2On = com2on;
                data.COMSelected = comsel;
                data.NAV1On = nav1on;
                data.NAV2On = nav2on;
                data.ADF1On = adf1on;
                data.ADF2On = adf2on;
                data.DMEOn = dmeon;
                data.MRKROn = mrkron;
                data.OuterMarker = outermarker;
                data.MiddleMarker = middlemarker;
                data.InnerMarker = innermarker;
                // The rewind is needed because the stream position is left past the previous
                // payload; readers decode from offset 0.
                mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);
            }
            catch
            { }
        }
    }

    /// <summary>
    /// Holds autopilot and flight director modes plus their numeric targets in a 2048-byte block,
    /// with the same call order as the other classes.
    /// </summary>
    public class AutoPilotData
    {
        public static MemoryMappedFile mmfData = null;
        public static Values data = null;
        public static MemoryMappedViewStream mmvStreamData = null;
        public static BinaryFormatter formatter = new BinaryFormatter() { Binder = new ValuesBinder(typeof(Values)) };

        [Serializable()]
        public class Values
        {
            /// <summary>
            /// Int fields hold modes and flags, and double fields such as the next one hold
            /// selected or commanded values. All are copied from write without scaling or range
            /// checks.
            /// </summary>
            public int AirspeedHold;
            public double AirspeedSelected;
            public int AltitudeHold;
            public double AltitudeSelected;
            public int ApproachHold;
            public int AutoPilotCWS;
            public int AutoPilotOn;
            public int BackCourseHold;
            public int FlightDirectorMode;
            public double FlightDirectorPitch;
            public double FlightDirectorRoll;
            public int GlideSlopeHold;
            public int GPSHold;
            public int HeadingHold;
            public double HeadingSelectedCopilot;
            public double HeadingSelectedPilot;
            public int NavHold;
            public int PitchMisTrim;
            public double PitchCommanded;
            public double RollCommanded;
            public int TOGAHold;
            public double TOGAHoldB58;
            public int VNavHold;
            public int VerticalSpeedHold;
            public double VerticalSpeedSelected;
            public int YawDamper;
            public int WingLeveler;
            public int TrimUpRequired;
            public int TrimDnRequired;
            public int BankLimiter;
            public int SoftRide;
        }
        /// <summary>
        /// Must run before initialize(true), write or read can reach shared memory.
        /// </summary>
        public static void openOrCreate()
        {
            try
            {
                // The capacity of 2048 only applies when this call creates the mapping; an
                // existing one is opened as it is.
                mmfData = MemoryMappedFile.CreateOrOpen(@"Global\{936B7580-D136-4a53-8CFA-428F2183EEBE}", 2048, MemoryMappedFileAccess.ReadWrite);
                mmvStreamData = mmfData.CreateViewStream(0, 2048);
            }
            catch
            { }
        }

        public static void initialize()
        {
            initialize(false);
        }

        /// <summary>
        /// With true, the zeroed modes and targets overwrite the shared block for every reader.
        /// </summary>
        public static void initialize(bool writeToMM)
        {
            try
            {
                // Doubles and ints both start at 0 in a new Values; the assignments below keep
                // that explicit.
                data = new Values();
                data.AirspeedHold = 0;
                data.AirspeedSelected = 0;
                data.AltitudeHold = 0;
                data.AltitudeSelected = 0;
                data.ApproachHold = 0;
                data.AutoPilotCWS = 0;
                data.AutoPilotOn = 0;
                data.BackCourseHold = 0;
                data.FlightDirectorMode = 0;
                data.FlightDirectorPitch = 0;
                data.FlightDirectorRoll = 0;
                data.GlideSlopeHold = 0;
                data.GPSHold = 0;
                data.HeadingHold = 0;
                data.HeadingSelectedCopilot = 0;
                data.HeadingSelectedPilot = 0;
                data.NavHold = 0;
                data.PitchMisTrim = 0;
                data.PitchCommanded = 0;
                data.RollCommanded = 0;
                data.TOGAHold = 0;
                data.TOGAHoldB58 = 0;
                data.VerticalSpeedHold = 0;
                data.VerticalSpeedSelected = 0;
                data.VNavHold = 0;
                data.YawDamper = 0;
                data.WingLeveler = 0;
                data.TrimDnRequired = 0;
                data.TrimUpRequired = 0;
                data.BankLimiter = 0;
                data.SoftRide = 0;
                // Publishing only on request lets a reader reset its local copy without clearing
                // the writer's state.
                if (writeToMM)
                {
                    mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns the newly decoded block, or the previous data when the stream is missing or
        /// decoding fails.
        /// </summary>
        public static Values read()
        {
            if (mmvStreamData != null && mmvStreamData.CanRead)
            {
                try
                {
                    // Copying the full view into a private buffer lets decoding work on a fixed
                    // snapshot.
                    var bytes = new byte[2048];
                    mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                    mmvStreamData.Read(bytes, 0, 2048);
                    data = (Values)formatter.Deserialize(new MemoryStream(bytes));
                }
                catch
                { }
            }
            return data;
        }

        /// <summary>
        /// The parameter order differs from the field order. togahold and togaholdb58 follow
        /// pitchmistrim; verticalspeedhold and vnavhold come before verticalspeedselected;
        /// pitchcommanded and rollcommanded come last. An int argument passed to a double parameter
        /// converts implicitly, so a swapped position can compile without error.
        /// </summary>
        public static void write(int airspeedhold, double airspeedselected, int altitudehold, double altitudeselected, int approachhold, int autopilotcws,
            int autopiloton, int backcoursehold, int flightdirmode, double flightdirpitch, double flightdirroll, int glideslopehold, int gpshold,
            int headinghold, double headingselectedcopilot, double headingselectedpilot, int navhold, int pitchmistrim, int togahold, double togaholdb58,
            int verticalspeedhold, int vnavhold, double verticalspeedselected, int yawdamper, int wingleveler, int trimupreq, int trimdnreq, int banklimiter, int softride,
            double pitchcommanded, double rollcommanded)
        {
            // If data is null, the first assignment throws, and nothing reaches shared memory.
            try
            {
                data.AirspeedHold = airspeedhold;
                data.AirspeedSelected = airspeedselected;
                data.AltitudeHold = altitudehold;
                data.AltitudeSelected = altitudeselected;
                data.ApproachHold = approachhold;
                data.AutoPilotCWS = autopilotcws;
                data.AutoPilotOn = autopiloton;
                data.BackCourseHold = backcoursehold;
                data.FlightDirectorMode = flightdirmode;
                data.FlightDirectorPitch = flightdirpitch;
                data.FlightDirectorRoll = flightdirroll;
                data.GlideSlopeHold = glideslopehold;
                data.GPSHold = gpshold;
                data.HeadingHold = headinghold;
                data.HeadingSelectedCopilot = headingselectedcopilot;
                data.HeadingSelectedPilot = headingselectedpilot;
                data.NavHold = navhold;
                data.PitchMisTrim = pitchmistrim;
                data.TOGAHold = togahold;
                data.TOGAHoldB58 = togaholdb58;
                data.VerticalSpeedHold = verticalspeedhold;
                data.VerticalSpeedSelected = verticalspeedselected;
                data.VNavHold = vnavhold;
                data.YawDamper = yawdamper;
                data.WingLeveler = wingleveler;
                data.TrimUpRequired = trimupreq;
                data.TrimDnRequired = trimdnreq;
                data.BankLimiter = banklimiter;
                data.SoftRide = softride;
                data.PitchCommanded = pitchcommanded;
                data.RollCommanded = rollcommanded;
                // The rewind makes the payload start at offset 0, where read and other processes
                // begin decoding.
                mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);
            }
            catch
            { }
        }
    }

    /// <summary>
    /// Passes a single button name between processes through a 1024-byte block. Unlike the other
    /// classes, each call reloads the shared copy first, so the latest value from any process is
    /// the one acted on.
    /// </summary>
    public class ButtonData
    {
        public static MemoryMappedFile mmfData = null;
        public static Values data = null;
        public static MemoryMappedViewStream mmvStreamData = null;
        /// <summary>
        /// The Binder is built with this class's Values type, the string-only payload below.
        /// </summary>
        public static BinaryFormatter formatter = new BinaryFormatter() { Binder = new ValuesBinder(typeof(Values)) };
        [Serializable()]
        public class Values
        {
            /// <summary>
            /// An empty string means no press is pending. The value is null only if
            /// addButtonPress(null) was published.
            /// </summary>
            public string ButtonPressed;
        }
        public static void openOrCreate()
        {
            try
            {
                // The capacity of 1024 only applies when this call creates the mapping; an
                // existing one is opened as it is.
                mmfData = MemoryMappedFile.CreateOrOpen(@"Global\{9C385CF4-8217-4c01-807A-830B56FAC5E7}", 1024, MemoryMappedFileAccess.ReadWrite);
                mmvStreamData = mmfData.CreateViewStream(0, 1024);
            }
            catch
            { }
        }

        public static void initialize()
        {
            initialize(false);
        }

        /// <summary>
        /// With true, the empty name is published, clearing any pending press for all processes.
        /// </summary>
        public static void initialize(bool writeToMM)
        {
            try
            {
                data = new Values();
                // An empty string rather than the default null keeps the Length test in
                // getButtonPress from throwing on a freshly initialized object.
                data.ButtonPressed = string.Empty;
                if (writeToMM)
                {
                    mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Loads the shared block into data. Unlike read in the other classes, it does not test
        /// mmvStreamData for null; every caller invokes it inside a try, so a missing stream ends
        /// that caller's work in its catch. The callers ignore the return value and use data
        /// directly.
        /// </summary>
        private static Values readFromMemory()
        {
            if (mmvStreamData.CanRead)
            {
                try
                {
                    // The buffer matches the 1024-byte view, so the whole block is copied before
                    // decoding.
                    var bytes = new byte[1024];
                    mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                    mmvStreamData.Read(bytes, 0, 1024);
                    // If decoding fails, for example before any process has written the block,
                    // data keeps its previous value.
                    data = (Values)formatter.Deserialize(new MemoryStream(bytes));
                }
                catch
                { }
            }
            return data;
        }
        /// <summary>
        /// Reloads first so that data is the shared copy, then replaces the name and writes it
        /// back. If data is null because no initialize or successful read has happened, the
        /// assignment throws and nothing is posted.
        /// </summary>
        public static void addButtonPress(string button)
        {
            try
            {
                readFromMemory();
                data.ButtonPressed = button;
                // The rewind puts the payload at offset 0, where readFromMemory starts decoding.
                mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);
            }
            catch
            { }
        }
        /// <summary>
        /// Writes an empty name, which getButtonPress reports as nothing pending. Until this runs
        /// or another press replaces it, the same name keeps being returned.
        /// </summary>
        public static void removeButtonPress()
        {
            try
            {
                readFromMemory();
                data.ButtonPressed = string.Empty;
                mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);
            }
            catch
            { }
        }
        /// <summary>
        /// Does not clear the value. For example, after addButtonPress("HDG") in one process, each
        /// call here in another process returns "HDG" until removeButtonPress publishes an empty
        /// string.
        /// </summary>
        public static string getButtonPress()
        {
            // Starts empty, so any failure, a null data or a null ButtonPressed all return an
            // empty string.
            var button = string.Empty;
            try
            {
                readFromMemory();
                // Reading Length throws when ButtonPressed is null. The catch then leaves button
                // empty, so callers never receive null.
                if (data.ButtonPressed.Length > 0)
                {
                    button = data.ButtonPressed;
                }
            }
            catch
            { }
            return button;
        }
    }
}
