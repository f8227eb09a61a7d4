/*
 * Keeps one flight-instrument snapshot in a named shared memory area of 4096 bytes, so separate
 * processes can exchange it. openOrCreate maps the area and keeps a view stream. initialize builds
 * a default Values object in the static data field and can also store it. write overwrites the
 * fields of that cached object and serializes it from offset zero, and read decodes the area back
 * into data. All members are static, so callers in one process share one mapping, one stream
 * position and one cached snapshot. openOrCreate must succeed before anything is stored, and
 * initialize must run before write.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap
{
    public class FlightData
    {
        /// <summary>
        /// Set by openOrCreate, and stays null if that call failed.
        /// </summary>
        public static MemoryMappedFile mmfData;
        /// <summary>
        /// Process-local snapshot: the one last built by initialize, filled by write or decoded by
        /// read. write changes this object in place before serializing it, and read returns it
        /// unchanged when the area can't be decoded.
        /// </summary>
        public static Values data;
        /// <summary>
        /// Fixed view over the start of the mapping. read, write and initialize share its position,
        /// so each of them seeks to zero before using it.
        /// </summary>
        public static MemoryMappedViewStream mmvStreamData;

        /// <summary>
        /// Shared by initialize, read and write. The Binder is a SerializationBinder built from the
        /// nested Values type, and it is consulted when Deserialize resolves the type names stored
        /// in the area.
        /// </summary>
        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };

        /// <summary>
        /// Creates the named area or attaches to an existing one, so whichever process starts first
        /// sizes it. Failures are swallowed and leave mmfData and mmvStreamData null; read then
        /// returns the cached snapshot and writes do nothing.
        /// </summary>
        public static void openOrCreate()
        {
            try
            {
                // Processes share this area only when they pass the same name. Each data class
                // passes its own StringCache key here.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750773), 4096, MemoryMappedFileAccess.ReadWrite);
                // The view spans the full 4096-byte capacity from offset zero, matching the buffer
                // length that read copies.
                mmvStreamData = mmfData.CreateViewStream(0, 4096);
            }
            catch { }
        }

        /// <summary>
        /// Resets only the local snapshot and leaves the shared area as it is, for a process that
        /// will take its data from read.
        /// </summary>
        public static void initialize()
        {
            initialize(false);
        }

        public static void initialize(bool writeToMM)
        {
            // With writeToMM true, openOrCreate must have succeeded. Otherwise Seek on the null
            // stream throws, the catch swallows it, and only the local snapshot is reset.
            try
            {
                // A fresh object replaces any earlier snapshot. Numeric fields of a new object are
                // already zero, so of these assignments only the barometer pair changes anything.
                data = new Values();
                data.AHARSHeadingPilot = 0.0;
                data.AHARSHeadingCopilot = 0.0;
                data.AHARSRollPilot = 0.0;
                data.AHARSRollCopilot = 0.0;
                data.AHARSPitchPilot = 0.0;
                data.AHARSPitchCopilot = 0.0;
                data.AHInopFlagPilot = 0;
                data.AHInopFlagCopilot = 0;
                data.AileronTrim = 0.0;
                data.AirspeedTrendPilot = 0.0;
                data.AirspeedTrendCopilot = 0.0;
                data.AltitudePilot = 0.0;
                data.AltitudeCopilot = 0.0;
                data.AoAAngle = 0.0;
                data.BarAdjustPilot = 0.0;
                data.BarAdjustCopilot = 0.0;
                // The literal is the single-precision value 29.92 widened to double, which
                // explains the trailing digits. This pair holds the only nonzero defaults.
                data.BarometerPilot = 29.920000076293945;
                data.BarometerCopilot = 29.920000076293945;
                data.CabinAltitude = 0.0;
                data.CabinPressDiff = 0.0;
                data.CabinVerticalSpeed = 0.0;
                data.CompassHeadingMagnetic = 0.0;
                data.DHBugPilot = 0.0;
                data.DHBugCopilot = 0.0;
                data.DHBugLow = 0.0;
                data.DHBugHigh = 0.0;
                data.DHLightLitPilot = 0;
                data.DHLightLitCopilot = 0;
                data.DHLightLitLow = 0;
                data.DHLightLitHigh = 0;
                data.ElectricHeadingPilot = 0.0;
                data.ElectricHeadingCopilot = 0.0;
                data.ElectricRollPilot = 0.0;
                data.ElectricRollCopilot = 0.0;
                data.ElectricPitchPilot = 0.0;
                data.ElectricPitchCopilot = 0.0;
                data.ElevatorTrim = 0.0;
                data.FlapsDeploy = 0.0;
                data.GearDeploy0 = 0.0;
                data.GearDeploy1 = 0.0;
                data.GearDeploy2 = 0.0;
                data.GForce = 0.0;
                data.GForceMin = 0.0;
                data.GForceMax = 0.0;
                data.GroundSpeed = 0.0;
                data.GyroDrift = 0.0;
                data.IndicatedAirspeedPilot = 0.0;
                data.IndicatedAirspeedCopilot = 0.0;
                data.MachPilot = 0.0;
                data.MachCopilot = 0.0;
                data.PitchPilot = 0.0;
                data.PitchCopilot = 0.0;
                data.RadioAltPilot = 0.0;
                data.RadioAltCopilot = 0.0;
                data.RollPilot = 0.0;
                data.RollCopilot = 0.0;
                data.RudderTrim = 0.0;
                data.Slip = 0.0;
                data.SpeedBrakeDeploy = 0.0;
                data.TotalEnergy = 0.0;
                data.TrueAirspeed = 0.0;
                data.TurnRatePilot = 0.0;
                data.TurnRateCopilot = 0.0;
                data.VacuumHeadingPilot = 0.0;
                data.VacuumHeadingCopilot = 0.0;
                data.VerticalSpeedPilot = 0.0;
                data.VerticalSpeedCopilot = 0.0;
                data.YawStringAngle = 0.0;

                if (writeToMM)
                {
                    // Seeking to zero makes each snapshot overwrite the previous one from the
                    // start. Leftover bytes from a longer earlier object lie past the end of the
                    // new one, and Deserialize stops at the end of the object graph it reads.
                    mmvStreamData.Seek(0, SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }  
            }
            catch { }
        }

        /// <summary>
        /// Copies the whole area into a local buffer and decodes that copy into data. If there is
        /// no readable stream, or decoding fails, it returns the cached data instead. That value is
        /// null if neither initialize nor a successful read has run in this process.
        /// </summary>
        public static Values read()
        {
            // read structure from stream ----
            if (mmvStreamData != null && mmvStreamData.CanRead)
            {
                try
                {
                    // The buffer length equals the view length, so a serialized object of any size
                    // that fits the area is copied whole. Decoding then runs on this copy rather
                    // than on the live view.
                    byte[] buffer = new byte[4096];
                    mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                    mmvStreamData.Read(buffer, 0, 4096);
                    // The cast succeeds only for the nested Values type. A failed decode or cast
                    // is caught, and data keeps its previous value.
                    data = (Values)formatter.Deserialize(new System.IO.MemoryStream(buffer));
                }
                catch { }
            }
            return data;
        }

        /// <summary>
        /// Parameters are not in field order, so callers must match them by position. For example,
        /// the AHARS headings are the 30th and 31st arguments, dhPilot fills DHBugPilot, and the
        /// int flags are scattered among the doubles.
        /// </summary>
        public static void write(Double altitudePilot, Double altitudeCopilot, Double barAdjustPilot, Double barAdjustCopilot, Double baroPilot, Double baroCopilot,
           Double airspeedPilot, Double airspeedCopilot, Double vacheadingPilot, Double vacheadingCopilot, Double pitchPilot, Double pitchCopilot, Double rollPilot, Double rollCopilot,
           Double slip, Double turnratePilot, Double turnrateCopilot, Double verticalspeedPilot, Double verticalspeedCopilot, Double cabinalt, Double cabinpressdiff, Double trueairspeed, Double groundspeed,
           Double airspeedtrendPilot, Double airspeedtrendCopilot, Double machPilot, Double machCopilot, Double elecheadingPilot, Double elecheadingCopilot, Double aharheadingPilot, Double aharheadingCopilot,
           Double compassHeading, Double cabinvertspeed, Double gyrodrift, Double totalenergy, Double dhPilot, Double dhCopilot, int dhlitPilot, int dhlitCopilot,
           Double radioaltPilot, Double radioaltCopilot, Double aoaangle, Double gforce, Double yawstringangle, Double ailerontrim, Double elevatortrim, Double ruddertrim,
           Double flapsdeploy, Double geardeploy0, Double geardeploy1, Double geardeploy2, Double speedbrakedeploy, int ahinopflagpilot, int ahinopflagcopilot, Double dhbuglow, Double dhbughigh,
           int dhlightlitlow, int dhlightlithigh, Double gforcemin, Double gforcemax, Double aharrollpilot, Double aharrollcopilot, Double aharpitchpilot, Double aharpitchcopilot, Double electricrollpilot,
           Double electricrollcopilot, Double electricpitchpilot, Double electricpitchcopilot)
        {
            // If initialize hasn't created data, the first assignment throws and nothing is
            // stored. If the stream is null, the local fields still change but the shared area
            // does not.
            try
            {
                data.AHARSHeadingPilot = aharheadingPilot;
                data.AHARSHeadingCopilot = aharheadingCopilot;
                data.AHARSRollPilot = aharrollpilot;
                data.AHARSRollCopilot = aharrollcopilot;
                data.AHARSPitchPilot = aharpitchpilot;
                data.AHARSPitchCopilot = aharpitchcopilot;
                data.AHInopFlagPilot = ahinopflagpilot;
                data.AHInopFlagCopilot = ahinopflagcopilot;
                data.AileronTrim = ailerontrim;
                data.AirspeedTrendPilot = airspeedtrendPilot;
                data.AirspeedTrendCopilot = airspeedtrendCopilot;
                data.AltitudePilot = altitudePilot;
                data.AltitudeCopilot = altitudeCopilot;
                data.AoAAngle = aoaangle;
                data.BarAdjustPilot = barAdjustPilot;
                data.BarAdjustCopilot = barAdjustCopilot;
                data.BarometerPilot = baroPilot;
                data.BarometerCopilot = baroCopilot;
                data.DHBugPilot = dhPilot;
                data.DHBugCopilot = dhCopilot;
                data.DHBugLow = dhbuglow;
                data.DHBugHigh = dhbughigh;
                data.DHLightLitPilot = dhlitPilot;
                data.DHLightLitCopilot = dhlitCopilot;
                data.DHLightLitLow = dhlightlitlow;
                data.DHLightLitHigh = dhlightlithigh;
                data.CabinAltitude = cabinalt;
                data.CabinPressDiff = cabinpressdiff;
                data.CabinVerticalSpeed = cabinvertspeed;
                data.CompassHeadingMagnetic = compassHeading;
                data.ElectricHeadingPilot = elecheadingPilot;
                data.ElectricHeadingCopilot = elecheadingCopilot;
                data.ElectricRollPilot = electricrollpilot;
                data.ElectricRollCopilot = electricrollcopilot;
                data.ElectricPitchPilot = electricpitchpilot;
                data.ElectricPitchCopilot = electricpitchcopilot;
                data.ElevatorTrim = elevatortrim;
                data.FlapsDeploy = flapsdeploy;
                data.GearDeploy0 = geardeploy0;
                data.GearDeploy1 = geardeploy1;
                data.GearDeploy2 = geardeploy2;
                data.GForce = gforce;
                data.GForceMin = gforcemin;
                data.GForceMax = gforcemax;
                data.GroundSpeed = groundspeed;
                data.GyroDrift = gyrodrift;
                data.IndicatedAirspeedPilot = airspeedPilot;
                data.IndicatedAirspeedCopilot = airspeedCopilot;
                data.MachPilot = machPilot;
                data.MachCopilot = machCopilot;
                data.PitchPilot = pitchPilot;
                data.PitchCopilot = pitchCopilot;
                data.RadioAltPilot = radioaltPilot;
                data.RadioAltCopilot = radioaltCopilot;
                data.RollPilot = rollPilot;
                data.RollCopilot = rollCopilot;
                data.RudderTrim = ruddertrim;
                data.Slip = slip;
                data.SpeedBrakeDeploy = speedbrakedeploy;
                data.TotalEnergy = totalenergy;
                data.TrueAirspeed = trueairspeed;
                data.TurnRatePilot = turnratePilot;
                data.TurnRateCopilot = turnrateCopilot;
                data.VacuumHeadingPilot = vacheadingPilot;
                data.VacuumHeadingCopilot = vacheadingCopilot;
                data.VerticalSpeedPilot = verticalspeedPilot;
                data.VerticalSpeedCopilot = verticalspeedCopilot;
                data.YawStringAngle = yawstringangle;

                // The serialized object must fit in the 4096-byte view. Serialize throws when it
                // runs past the end, and the catch hides it.
                mmvStreamData.Seek(0, SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);
            }
            catch { }
        }

        /// <summary>
        /// BinaryFormatter stores these public fields together with their names. Renaming or
        /// retyping a field changes the stored form, so every process sharing the area needs this
        /// same definition.
        /// </summary>
        [Serializable]
        public class Values
        {
            public Double AHARSHeadingPilot;
            public Double AHARSHeadingCopilot;
            public Double AHARSRollPilot;
            public Double AHARSRollCopilot;
            public Double AHARSPitchPilot;
            public Double AHARSPitchCopilot;
            public int AHInopFlagPilot;
            public int AHInopFlagCopilot;
            public Double AileronTrim;
            public Double AirspeedTrendPilot;
            public Double AirspeedTrendCopilot;
            public Double AltitudePilot;
            public Double AltitudeCopilot;
            public Double AoAAngle;
            public Double BarAdjustPilot;
            public Double BarAdjustCopilot;
            public Double BarometerPilot;
            public Double BarometerCopilot;
            public Double CabinAltitude;
            public Double CabinPressDiff;
            public Double CabinVerticalSpeed;
            public Double CompassHeadingMagnetic;
            public Double DHBugPilot;
            public Double DHBugCopilot;
            public Double DHBugLow;
            public Double DHBugHigh;
            public int DHLightLitPilot;
            public int DHLightLitCopilot;
            public int DHLightLitLow;
            public int DHLightLitHigh;
            public Double ElectricHeadingPilot;
            public Double ElectricHeadingCopilot;
            public Double ElectricRollPilot;
            public Double ElectricRollCopilot;
            public Double ElectricPitchPilot;
            public Double ElectricPitchCopilot;
            public Double ElevatorTrim;
            public Double FlapsDeploy;
            public Double GearDeploy0;
            public Double GearDeploy1;
            public Double GearDeploy2;
            public Double GForce;
            public Double GForceMin;
            public Double GForceMax;
            public Double GroundSpeed;
            public Double GyroDrift;
            public Double IndicatedAirspeedPilot;
            public Double IndicatedAirspeedCopilot;
            public Double MachPilot;
            public Double MachCopilot;
            public Double PitchPilot;
            public Double PitchCopilot;
            public Double RadioAltPilot;
            public Double RadioAltCopilot;
            public Double RollCopilot;
            public Double RollPilot;
            public Double RudderTrim;
            public Double Slip;
            public Double SpeedBrakeDeploy;
            public Double TotalEnergy;
            public Double TrueAirspeed;
            public Double TurnRatePilot;
            public Double TurnRateCopilot;
            public Double VacuumHeadingPilot;
            public Double VacuumHeadingCopilot;
            public Double VerticalSpeedPilot;
            public Double VerticalSpeedCopilot;
            public Double YawStringAngle;
        }
    }
}
