/*
 * Exchanges one record of integer failure and blockage states for instruments, radios, engines 1
 * to 4 and aircraft systems, through a named 2048-byte shared memory block. openOrCreate maps the
 * block and keeps one view stream. initialize builds a zeroed cached record and can publish it.
 * write sets every field and serializes the record at offset 0, and read deserializes it back into
 * the cache. The static fields are shared by every caller in the process, and exceptions are
 * discarded, so failures leave the old state.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace MemoryMap
{
    public class FailureData
    {
        /// <summary>
        /// Every field is an int and is stored exactly as passed, with no range checks. Readers and
        /// writers must share this same definition for the image to deserialize.
        /// </summary>
        [Serializable]
        public class Values
        {
            public int ADF1;
            public int ADF2;
            public int AirspeedIndicator;
            public int Altimeter;
            public int ArtHorizon;
            public int COM1;
            public int COM2;
            public int DirectionalGyro;
            public int ElectricalSystem;
            public int Engine1Failure;
            public int Engine1Generator;
            public int Engine1Starter;
            public int Engine2Failure;
            public int Engine2Generator;
            public int Engine2Starter;
            public int Engine3Failure;
            public int Engine3Generator;
            public int Engine3Starter;
            public int Engine4Failure;
            public int Engine4Generator;
            public int Engine4Starter;
            public int FlapActuator;
            public int GearActuator;
            public int GPS1;
            public int GPS2;
            public int HydraulicPump;
            public int MFD;
            public int NAV1;
            public int NAV2;
            public int PFD;
            public int PitotTube1Blocked;
            public int PitotTube2Blocked;
            public int StaticPort1Blocked;
            public int StaticPort2Blocked;
            public int Transponder;
            public int TurnIndicator;
            public int VacuumSystem;
            public int VerticalSpeedIndicator;
        }
        public static MemoryMappedFile mmfData;
        /// <summary>
        /// The cached record. write mutates it in place, so an object returned earlier by read
        /// reflects later write calls until read or initialize replaces it.
        /// </summary>
        public static Values data;
        public static MemoryMappedViewStream mmvStreamData;
        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };
        public static void openOrCreate()
        {
            try
            {
                // The 2048-byte size must match the view and the read buffer. A failure leaves the
                // fields null, and read then returns the cached record.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750755), 2048, MemoryMappedFileAccess.ReadWrite);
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
        /// A new object replaces the cache, so records handed out before keep their values.
        /// writeToMM true also publishes the zeros, and this needs openOrCreate to have succeeded.
        /// </summary>
        public static void initialize(bool writeToMM)
        {
            try
            {
                data = new Values();
                data.ADF1 = 0;
                data.ADF2 = 0;
                data.AirspeedIndicator = 0;
                data.Altimeter = 0;
                data.ArtHorizon = 0;
                data.COM1 = 0;
                data.COM2 = 0;
                data.DirectionalGyro = 0;
                data.ElectricalSystem = 0;
                data.Engine1Failure = 0;
                data.Engine1Generator = 0;
                data.Engine1Starter = 0;
                data.Engine2Failure = 0;
                data.Engine2Generator = 0;
                data.Engine2Starter = 0;
                data.Engine3Failure = 0;
                data.Engine3Generator = 0;
                data.Engine3Starter = 0;
                data.Engine4Failure = 0;
                data.Engine4Generator = 0;
                data.Engine4Starter = 0;
                data.FlapActuator = 0;
                data.GearActuator = 0;
                data.GPS1 = 0;
                data.GPS2 = 0;
                data.HydraulicPump = 0;
                data.MFD = 0;
                data.NAV1 = 0;
                data.NAV2 = 0;
                data.PFD = 0;
                data.PitotTube1Blocked = 0;
                data.PitotTube2Blocked = 0;
                data.StaticPort1Blocked = 0;
                data.StaticPort2Blocked = 0;
                data.Transponder = 0;
                data.TurnIndicator = 0;
                data.VacuumSystem = 0;
                data.VerticalSpeedIndicator = 0;
                if (writeToMM)
                {
                    mmvStreamData.Seek(0, SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch { }
        }
        /// <summary>
        /// If deserialization throws, data keeps its previous value, which is null when the cache
        /// was never set. Trailing bytes in the buffer after the image are ignored.
        /// </summary>
        public static Values read()
        {
            if (mmvStreamData != null && mmvStreamData.CanRead)
            {
                try
                {
                    byte[] bytes = new byte[2048];
                    mmvStreamData.Seek(0, SeekOrigin.Begin);
                    mmvStreamData.Read(bytes, 0, 2048);
                    data = (Values)formatter.Deserialize(new MemoryStream(bytes));
                }
                catch { }
            }
            return data;
        }
        /// <summary>
        /// Arguments are positional and their order differs from the field order. electricalsys
        /// comes right after com2, and gyro comes last, yet it sets DirectionalGyro. A call whose
        /// final argument is 1 therefore marks the directional gyro, not the vertical speed
        /// indicator. data must exist, or the first assignment throws and nothing changes.
        /// </summary>
        public static void write(int adf1, int adf2, int asi, int alt, int ah, int com1, int com2, int electricalsys,
            int e1fail, int e1genfail, int e1starter, int e2fail, int e2genfail, int e2starter, int e3fail,
            int e3genfail, int e3starter, int e4fail, int e4genfail, int e4starter, int flap, int gear, int gps1, int gps2,
            int hydrpump, int mfd, int nav1, int nav2, int pfd, int pitot1, int pitot2, int staticport1, int staticport2,
            int xpndr, int turnind, int vacuumsys, int vsi, int gyro)
        {
            try
            {
                data.ADF1 = adf1;
                data.ADF2 = adf2;
                data.AirspeedIndicator = asi;
                data.Altimeter = alt;
                data.ArtHorizon = ah;
                data.COM1 = com1;
                data.COM2 = com2;
                // gyro is assigned here in field order, even though it is the last parameter.
                data.DirectionalGyro = gyro;
                data.ElectricalSystem = electricalsys;
                data.Engine1Failure = e1fail;
                data.Engine1Generator = e1genfail;
                data.Engine1Starter = e1starter;
                data.Engine2Failure = e2fail;
                data.Engine2Generator = e2genfail;
                data.Engine2Starter = e2starter;
                data.Engine3Failure = e3fail;
                data.Engine3Generator = e3genfail;
                data.Engine3Starter = e3starter;
                data.Engine4Failure = e4fail;
                data.Engine4Generator = e4genfail;
                data.Engine4Starter = e4starter;
                data.FlapActuator = flap;
                data.GearActuator = gear;
                data.GPS1 = gps1;
                data.GPS2 = gps2;
                data.HydraulicPump = hydrpump;
                data.MFD = mfd;
                data.NAV1 = nav1;
                data.NAV2 = nav2;
                data.PFD = pfd;
                data.PitotTube1Blocked = pitot1;
                data.PitotTube2Blocked = pitot2;
                data.StaticPort1Blocked = staticport1;
                data.StaticPort2Blocked = staticport2;
                data.Transponder = xpndr;
                data.TurnIndicator = turnind;
                data.VacuumSystem = vacuumsys;
                data.VerticalSpeedIndicator = vsi;
                // If the stream is null, all fields have already been updated in the cache. The
                // shared block keeps its old image, and the exception is swallowed.
                mmvStreamData.Seek(0, SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);
            }
            catch { }
        }
    }
}
