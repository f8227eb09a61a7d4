/*
 * Keeps one record of electrical, APU, hydraulic, brake, oxygen, pneumatic and suction readings in
 * a named 2048-byte memory-mapped region so separate processes can exchange it. It follows the
 * same sequence as the aircraft slot store. openOrCreate sets up the shared view stream, and
 * initialize builds the static local copy with defaults. write overwrites every field of that copy
 * and serializes it at offset 0, and read deserializes the region back into the same static copy.
 * Exceptions are caught and dropped everywhere, so a failed step only shows up as fields that stay
 * null or unchanged.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap
{
    public class AcfSystemsData
    {
        /// <summary>
        /// mmfData, data and mmvStreamData are static, so every caller in the process shares one
        /// region handle, one view and one local record.
        /// </summary>
        public static MemoryMappedFile mmfData;
        public static Values data;
        public static MemoryMappedViewStream mmvStreamData;

        /// <summary>
        /// The binder is constructed with this class's own nested Values type, which is a different
        /// type from the Values nested in AIAircraftData despite the shared name.
        /// </summary>
        public static BinaryFormatter formatter = new BinaryFormatter() { Binder = new ValuesBinder(typeof(Values)) };
        public static void openOrCreate()
        {
            try
            {
                // The region and the view are 2048 bytes, half the aircraft slot region. A
                // serialized record that does not fit fails when written past the view, and that
                // exception is swallowed by the caller.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750554), 2048, MemoryMappedFileAccess.ReadWrite);
                mmvStreamData = mmfData.CreateViewStream(0, 2048);
            }
            catch
            {
            }
        }

        public static void initialize()
        {
            initialize(false);
        }

        /// <summary>
        /// With writeToMM false only the local record is reset. With true it is also published,
        /// which needs openOrCreate to have succeeded; otherwise the Seek on a null stream throws,
        /// and that is caught after data has already been replaced.
        /// </summary>
        public static void initialize(bool writeToMM)
        {
            try
            {
                data = new Values();
                data.ACVolts1 = 0;
                data.ACVolts2 = 0;
                data.ACVolts3 = 0;
                data.ACVolts4 = 0;
                data.APUOn = 0;
                data.APUGenOn = 0;
                data.APUN1 = 0;
                data.APUEGT = 0;
                data.APUAmps = 0;
                // Avionics power on both channels, battery 1 and generator 1 start at 1, while
                // every other flag and reading starts at 0, so a freshly initialized record
                // differs from an all-default Values.
                data.AvionicsPowerOn = 1;
                data.AvionicsPower2On = 1;
                data.Battery1Amps = 0;
                data.Battery1PowerOn = 1;
                data.Battery1Volts = 0;
                data.Battery2Amps = 0;
                data.Battery2PowerOn = 0;
                data.Battery2Volts = 0;
                data.Bus1Amps = 0;
                data.Bus1Volts = 0;
                data.Bus2Amps = 0;
                data.Bus2Volts = 0;
                data.Bus3Amps = 0;
                data.Bus3Volts = 0;
                data.Bus4Amps = 0;
                data.Bus4Volts = 0;
                data.DCVolts1 = 0;
                data.DCVolts2 = 0;
                data.DCVolts3 = 0;
                data.DCVolts4 = 0;
                data.Generator1Amps = 0;
                data.Generator1On = 1;
                data.Generator2Amps = 0;
                data.Generator2On = 0;
                data.Generator3Amps = 0;
                data.Generator3On = 0;
                data.Generator4Amps = 0;
                data.Generator4On = 0;
                data.GPUOn = 0;
                data.CrossTie = 0;
                data.HydrPressure1 = 0;
                data.HydrPressure2 = 0;
                data.LeftBrakePress = 0;
                data.RighBrakePress = 0;
                data.OxygenFlow = 0;
                data.OxygenPress = 0;
                data.OxygenTank = 0;
                data.PneuPress = 0;
                data.Suction1 = 0;
                data.Suction2 = 0;
                if (writeToMM)
                {
                    mmvStreamData.Seek(0, SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch
            {
            }
        }

        public static Values read()
        {
            // If the view was never created or cannot be read, the method returns the local record
            // without touching the region.
            if (mmvStreamData != null && mmvStreamData.CanRead)
            {
                try
                {
                    // The whole region is copied into a private buffer and deserialized from
                    // there, so the record is taken from the start of the region, where write
                    // places it.
                    byte[] buffer = new byte[2048];
                    mmvStreamData.Seek(0, SeekOrigin.Begin);
                    mmvStreamData.Read(buffer, 0, 2048);
                    // A failed deserialize leaves data as it was, which may be null before
                    // initialize.
                    data = (Values)formatter.Deserialize(new MemoryStream(buffer));
                }
                catch
                {
                }
            }
            return data;
        }

        /// <summary>
        /// The parameter order does not follow the field order of Values. avionicspower comes first
        /// and avionicspower2 last, with the APU and GPU values just before it, so callers must
        /// match positions carefully; for example, the 45th argument, gpu, lands in GPUOn.
        /// </summary>
        public static void write(int avionicspower, double bat1amps, int bat1poweron, double bat1volts, double bat2amps, int bat2poweron, double bat2volts, double bus1amps, double bus1volts, double bus2amps, double bus2volts, double bus3amps, double bus3volts, double bus4amps, double bus4volts, double gen1amps, int gen1on, double gen2amps, int gen2on, double gen3amps, int gen3on, double gen4amps, int gen4on, int crosstie, double hydpress1, double hydpress2, double suction1, double suction2, double acvolts1, double acvolts2, double acvolts3, double acvolts4, double dcvolts1, double dcvolts2, double dcvolts3, double dcvolts4, double leftbrakepress, double rightbrakepress, double oxygenflow, double oxygenpress, double oxygentank, double pneupress, int apuon, int apugenon, int gpu, double apun1, double apuamps, double apuegt, int avionicspower2)
        {
            try
            {
                // Unlike the aircraft write there is no range check, and every field is replaced
                // on each call. If initialize has not run, data is null and the call does nothing
                // beyond the caught exception.
                data.APUOn = apuon;
                data.APUGenOn = apugenon;
                data.APUN1 = apun1;
                data.APUEGT = apuegt;
                data.APUAmps = apuamps;
                data.ACVolts1 = acvolts1;
                data.ACVolts2 = acvolts2;
                data.ACVolts3 = acvolts3;
                data.ACVolts4 = acvolts4;
                data.AvionicsPowerOn = avionicspower;
                data.AvionicsPower2On = avionicspower2;
                data.Battery1Amps = bat1amps;
                data.Battery1PowerOn = bat1poweron;
                data.Battery1Volts = bat1volts;
                data.Battery2Amps = bat2amps;
                data.Battery2PowerOn = bat2poweron;
                data.Battery2Volts = bat2volts;
                data.Bus1Amps = bus1amps;
                data.Bus1Volts = bus1volts;
                data.Bus2Amps = bus2amps;
                data.Bus2Volts = bus2volts;
                data.Bus3Amps = bus3amps;
                data.Bus3Volts = bus3volts;
                data.Bus4Amps = bus4amps;
                data.Bus4Volts = bus4volts;
                data.DCVolts1 = dcvolts1;
                data.DCVolts2 = dcvolts2;
                data.DCVolts3 = dcvolts3;
                data.DCVolts4 = dcvolts4;
                data.Generator1Amps = gen1amps;
                data.Generator1On = gen1on;
                data.Generator2Amps = gen2amps;
                data.Generator2On = gen2on;
                data.Generator3Amps = gen3amps;
                data.Generator3On = gen3on;
                data.Generator4Amps = gen4amps;
                data.Generator4On = gen4on;
                data.GPUOn = gpu;
                data.CrossTie = crosstie;
                data.HydrPressure1 = hydpress1;
                data.HydrPressure2 = hydpress2;
                data.LeftBrakePress = leftbrakepress;
                // rightbrakepress is stored in the field spelled RighBrakePress.
                data.RighBrakePress = rightbrakepress;
                data.OxygenFlow = oxygenflow;
                data.OxygenPress = oxygenpress;
                data.OxygenTank = oxygentank;
                data.PneuPress = pneupress;
                data.Suction1 = suction1;
                data.Suction2 = suction2;
                // Each write restarts at offset 0, so readers find the newest record at the start
                // of the region.
                mmvStreamData.Seek(0, SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Marked Serializable because the formatter requires it. The int fields hold flags that
        /// initialize sets to 0 or 1, and the double fields hold the readings.
        /// </summary>
        [Serializable()]
        public class Values
        {
            public double ACVolts1;
            public double ACVolts2;
            public double ACVolts3;
            public double ACVolts4;
            public int APUOn;
            public int APUGenOn;
            public double APUN1;
            public double APUEGT;
            public double APUAmps;
            public int AvionicsPowerOn;
            public int AvionicsPower2On;
            public double Battery1Amps;
            public double Battery1Volts;
            public int Battery1PowerOn;
            public double Battery2Amps;
            public int Battery2PowerOn;
            public double Battery2Volts;
            public double Bus1Amps;
            public double Bus1Volts;
            public double Bus2Amps;
            public double Bus2Volts;
            public double Bus3Amps;
            public double Bus3Volts;
            public double Bus4Amps;
            public double Bus4Volts;
            public int CrossTie;
            public double DCVolts1;
            public double DCVolts2;
            public double DCVolts3;
            public double DCVolts4;
            public double Generator1Amps;
            public int Generator1On;
            public double Generator2Amps;
            public int Generator2On;
            public double Generator3Amps;
            public int Generator3On;
            public double Generator4Amps;
            public int Generator4On;
            public int GPUOn;
            public double HydrPressure1;
            public double HydrPressure2;
            public double OxygenFlow;
            public double OxygenPress;
            public double OxygenTank;
            public double LeftBrakePress;
            public double RighBrakePress;
            public double PneuPress;
            public double Suction1;
            public double Suction2;
        }
    }
}
