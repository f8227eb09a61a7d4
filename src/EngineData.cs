/*
 * Exchanges one record of engine readings, numbered 1 to 4 per quantity, through a named 4096-byte
 * shared memory block. openOrCreate maps the block and keeps a single view stream in static
 * fields. initialize builds a zeroed cached record and can also publish it. write copies its
 * arguments into the cached record and serializes it at offset 0, and read deserializes the image
 * at offset 0 back into the cache and returns it. Call openOrCreate, then initialize, before
 * write, because write needs both the stream and an existing record. Exceptions are caught and
 * discarded, so a failure shows only as unchanged state.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
namespace MemoryMap
{
    /// <summary>
    /// Holds all state in static fields, so each process has one mapping, one view and one cached
    /// record for this block, shared by every caller.
    /// </summary>
    public class EngineData
    {
        /// <summary>
        /// The serialized image carries this type's field names and values. A process that reads
        /// the block must use the same definition of Values as the process that wrote it, so
        /// adding, renaming or retyping a field affects both sides.
        /// </summary>
        [Serializable]
        public class Values
        {
            public int BleedSOV1;
            public int BleedSOV2;
            public int BleedSOV3;
            public int BleedSOV4;
            public double CarburatorTemp1;
            public double CarburatorTemp2;
            public double CarburatorTemp3;
            public double CarburatorTemp4;
            public double CylHeadTemp1;
            public double CylHeadTemp2;
            public double CylHeadTemp3;
            public double CylHeadTemp4;
            public int Engine1Running;
            public int Engine2Running;
            public int Engine3Running;
            public int Engine4Running;
            public double Engine1Temp;
            public double Engine2Temp;
            public double Engine3Temp;
            public double Engine4Temp;
            public double EPRRatio1;
            public double EPRRatio2;
            public double EPRRatio3;
            public double EPRRatio4;
            public double ExhaustGasTemp1;
            public double ExhaustGasTemp2;
            public double ExhaustGasTemp3;
            public double ExhaustGasTemp4;
            /// <summary>
            /// The three Hobbs parts are stored exactly as passed. Nothing carries between them, so
            /// 61 minutes stays 61 rather than becoming 1 hour 1 minute.
            /// </summary>
            public int HobbsHours;
            public int HobbsMinutes;
            public int HobbsSeconds;
            public double InterTurbineTemp1;
            public double InterTurbineTemp2;
            public double InterTurbineTemp3;
            public double InterTurbineTemp4;
            public int Magnetos1;
            public int Magnetos2;
            public int Magnetos3;
            public int Magnetos4;
            public double ManifoldPress1;
            public double ManifoldPress2;
            public double ManifoldPress3;
            public double ManifoldPress4;
            public double MastMoment;
            public double N1Percent1;
            public double N1Percent2;
            public double N1Percent3;
            public double N1Percent4;
            public double N2Percent1;
            public double N2Percent2;
            public double N2Percent3;
            public double N2Percent4;
            public double OilPress1;
            public double OilPress2;
            public double OilPress3;
            public double OilPress4;
            public double OilTemp1;
            public double OilTemp2;
            public double OilTemp3;
            public double OilTemp4;
            public int PropIsDisc1;
            public int PropIsDisc2;
            public int PropIsDisc3;
            public int PropIsDisc4;
            public double RadTemp1;
            public double RadTemp2;
            public double RadTemp3;
            public double RadTemp4;
            public double RPMEngine1;
            public double RPMEngine2;
            public double RPMEngine3;
            public double RPMEngine4;
            public double PropSync;
            public double RPMProp1;
            public double RPMProp2;
            public double RPMProp3;
            public double RPMProp4;
            public double PropMinRPM;
            public double PropMaxRPM;
            public int Starter1Running;
            public int Starter2Running;
            public int Starter3Running;
            public int Starter4Running;
            public double Torque1;
            public double Torque2;
            public double Torque3;
            public double Torque4;
            public double TorqueBug1;
            public double TorqueBug2;
            public double TorqueBug3;
            public double TorqueBug4;
            public double TorqueLed1;
            public double TorqueLed2;
            public double TorqueLed3;
            public double TorqueLed4;
            public double TransOilPress;
            public double TransOilTemp;
        }
        public static MemoryMappedFile mmfData;
        /// <summary>
        /// read replaces this object, initialize replaces it, and write changes it in place. So a
        /// reference returned by read also shows the values of later write calls, until a later
        /// read or initialize swaps in a new object.
        /// </summary>
        public static Values data;
        /// <summary>
        /// One stream serves both reads and writes, and its position moves with each access. That
        /// is why every access first seeks back to offset 0.
        /// </summary>
        public static MemoryMappedViewStream mmvStreamData;
        /// <summary>
        /// BinaryFormatter consults the Binder when it deserializes, to resolve the type names
        /// recorded in the image. This one is built around the Values type.
        /// </summary>
        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };
        /// <summary>
        /// Must run before write or initialize(true) can put anything into the block. Until it
        /// succeeds, both of those reach a null stream and publish nothing.
        /// </summary>
        public static void openOrCreate()
        {
            try
            {
                // Every process that opens the same name sees the same block. The 4096-byte size
                // must match the view size below and the buffer size in read. If this throws, the
                // fields stay null and later read calls return the cached record.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750721), 4096, MemoryMappedFileAccess.ReadWrite);
                // The view spans the whole block from offset 0. It cannot grow, so the serialized
                // record must fit in 4096 bytes for write to store it.
                mmvStreamData = mmfData.CreateViewStream(0, 4096);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Resets only the in-process cache. Nothing is written to the shared block.
        /// </summary>
        public static void initialize()
        {
            initialize(false);
        }
        /// <summary>
        /// With writeToMM true, the zeroed record is also published. If openOrCreate has not
        /// succeeded, the stream is null and the exception is swallowed. The cache is still reset
        /// in that case, because data is assigned before the stream is touched.
        /// </summary>
        public static void initialize(bool writeToMM)
        {
            try
            {
                // A new object is created rather than clearing the old one in place. A record
                // handed out earlier by read therefore keeps its values.
                data = new Values();
                data.BleedSOV1 = 0;
                data.BleedSOV2 = 0;
                data.BleedSOV3 = 0;
                data.BleedSOV4 = 0;
                data.CarburatorTemp1 = 0;
                data.CarburatorTemp2 = 0;
                data.CarburatorTemp3 = 0;
                data.CarburatorTemp4 = 0;
                data.CylHeadTemp1 = 0;
                data.CylHeadTemp2 = 0;
                data.CylHeadTemp3 = 0;
                data.CylHeadTemp4 = 0;
                data.Engine1Running = 0;
                data.Engine2Running = 0;
                data.Engine3Running = 0;
                data.Engine4Running = 0;
                data.Engine1Temp = 0;
                data.Engine2Temp = 0;
                data.Engine3Temp = 0;
                data.Engine4Temp = 0;
                data.EPRRatio1 = 0;
                data.EPRRatio2 = 0;
                data.EPRRatio3 = 0;
                data.EPRRatio4 = 0;
                data.ExhaustGasTemp1 = 0;
                data.ExhaustGasTemp2 = 0;
                data.ExhaustGasTemp3 = 0;
                data.ExhaustGasTemp4 = 0;
                data.HobbsHours = 0;
                data.HobbsMinutes = 0;
                data.HobbsSeconds = 0;
                data.InterTurbineTemp1 = 0;
                data.InterTurbineTemp2 = 0;
                data.InterTurbineTemp3 = 0;
                data.InterTurbineTemp4 = 0;
                data.Magnetos1 = 0;
                data.Magnetos2 = 0;
                data.Magnetos3 = 0;
                data.Magnetos4 = 0;
                data.ManifoldPress1 = 0;
                data.ManifoldPress2 = 0;
                data.ManifoldPress3 = 0;
                data.ManifoldPress4 = 0;
                data.MastMoment = 0;
                data.N1Percent1 = 0;
                data.N1Percent2 = 0;
                data.N1Percent3 = 0;
                data.N1Percent4 = 0;
                data.N2Percent1 = 0;
                data.N2Percent2 = 0;
                data.N2Percent3 = 0;
                data.N2Percent4 = 0;
                data.OilPress1 = 0;
                data.OilPress2 = 0;
                data.OilPress3 = 0;
                data.OilPress4 = 0;
                data.OilTemp1 = 0;
                data.OilTemp2 = 0;
                data.OilTemp3 = 0;
                data.OilTemp4 = 0;
                data.PropIsDisc1 = 0;
                data.PropIsDisc2 = 0;
                data.PropIsDisc3 = 0;
                data.PropIsDisc4 = 0;
                data.PropSync = 0;
                data.PropMinRPM = 0;
                data.PropMaxRPM = 0;
                data.RadTemp1 = 0;
                data.RadTemp2 = 0;
                data.RadTemp3 = 0;
                data.RadTemp4 = 0;
                data.RPMEngine1 = 0;
                data.RPMEngine2 = 0;
                data.RPMEngine3 = 0;
                data.RPMEngine4 = 0;
                data.RPMProp1 = 0;
                data.RPMProp2 = 0;
                data.RPMProp3 = 0;
                data.RPMProp4 = 0;
                data.Starter1Running = 0;
                data.Starter2Running = 0;
                data.Starter3Running = 0;
                data.Starter4Running = 0;
                data.Torque1 = 0;
                data.Torque2 = 0;
                data.Torque3 = 0;
                data.Torque4 = 0;
                data.TorqueBug1 = 0;
                data.TorqueBug2 = 0;
                data.TorqueBug3 = 0;
                data.TorqueBug4 = 0;
                data.TorqueLed1 = 0;
                data.TorqueLed2 = 0;
                data.TorqueLed3 = 0;
                data.TorqueLed4 = 0;
                data.TransOilPress = 0;
                data.TransOilTemp = 0;
                if (writeToMM)
                {
                    // Each earlier access leaves the position where it stopped. Without this seek
                    // the image would be written after the previous one, while read always starts
                    // at offset 0 and would not see it.
                    mmvStreamData.Seek(0, SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch { }
        }
        /// <summary>
        /// Copies the whole block into a private buffer and deserializes from that buffer. On
        /// success, data becomes a new object. On any exception, data is left as it was, which is
        /// null if neither initialize nor an earlier successful read has set it.
        /// </summary>
        public static Values read()
        {
            // Without a view, as after a failed openOrCreate, the cached record is returned.
            if (mmvStreamData != null && mmvStreamData.CanRead)
            {
                try
                {
                    // The full block is read each time. BinaryFormatter stops at the end of its
                    // own message, so any bytes after the image are ignored.
                    byte[] bytes = new byte[4096];
                    mmvStreamData.Seek(0, SeekOrigin.Begin);
                    mmvStreamData.Read(bytes, 0, 4096);
                    data = (Values)formatter.Deserialize(new MemoryStream(bytes));
                }
                catch { }
            }
            return data;
        }
        /// <summary>
        /// Parameters are positional and do not follow the field order. For example, propmin and
        /// propmax come just before the four bleedsov values at the very end, and rpmprop1 to 4
        /// come before rpmeng1 to 4. Every field is overwritten on each call, so there is no
        /// partial update. data must already exist; if it is null, the first assignment throws and
        /// nothing changes.
        /// </summary>
        public static void write(double carbtemp1, double carbtemp2, double carbtemp3, double carbtemp4, double cylheadtemp1, double cylheadtemp2,
            double cylheadtemp3, double cylheadtemp4, double eprratio1, double eprratio2, double eprratio3, double eprratio4, double egt1, double egt2, double egt3,
            double egt4, int hobbshrs, int hobbsmin, int hobbssec, double itt1, double itt2, double itt3, double itt4, int magnetos1, int
            magnetos2, int magnetos3, int magnetos4, double map1, double map2, double map3, double map4, double mastmoment, double n1_1, double n1_2, double n1_3, double n1_4,
            double n2_1, double n2_2, double n2_3, double n2_4, double oilpress1, double oilpress2, double oilpress3, double oilpress4, double oiltemp1, double oiltemp2, double oiltemp3, double oiltemp4,
            int propisdisc1, int propisdisc2, int propisdisc3, int propisdisc4, double propsync, double rpmprop1, double rpmprop2, double rpmprop3, double rpmprop4, double rpmeng1, double rpmeng2,
            double rpmeng3, double rpmeng4, double torque1, double torque2, double torque3, double torque4, double transoilpress, double transoiltemp, int engine1running, int engine2running,
            int engine3running, int engine4running, double engine1temp, double engine2temp, double engine3temp, double engine4temp, double radtemp1, double radtemp2, double radtemp3,
            double radtemp4, double torquebug1, double torquebug2, double torquebug3, double torquebug4, double torqueled1, double torqueled2, double torqueled3, double torqueled4,
            int starter1running, int starter2running, int starter3running, int starter4running, double propmin, double propmax, int bleedsov1, int bleedsov2, int bleedsov3, int bleedsov4)
        {
            // If data exists but the stream is null, every field is assigned before the throw at
            // the seek. The cache then holds the new values while the shared block keeps the old
            // image, and the caller gets no signal.
            try
            {
                data.BleedSOV1 = bleedsov1;
                data.BleedSOV2 = bleedsov2;
                data.BleedSOV3 = bleedsov3;
                data.BleedSOV4 = bleedsov4;
                data.CarburatorTemp1 = carbtemp1;
                data.CarburatorTemp2 = carbtemp2;
                data.CarburatorTemp3 = carbtemp3;
                data.CarburatorTemp4 = carbtemp4;
                data.CylHeadTemp1 = cylheadtemp1;
                data.CylHeadTemp2 = cylheadtemp2;
                data.CylHeadTemp3 = cylheadtemp3;
                data.CylHeadTemp4 = cylheadtemp4;
                data.Engine1Running = engine1running;
                data.Engine2Running = engine2running;
                data.Engine3Running = engine3running;
                data.Engine4Running = engine4running;
                data.Engine1Temp = engine1temp;
                data.Engine2Temp = engine2temp;
                data.Engine3Temp = engine3temp;
                data.Engine4Temp = engine4temp;
                data.EPRRatio1 = eprratio1;
                data.EPRRatio2 = eprratio2;
                data.EPRRatio3 = eprratio3;
                data.EPRRatio4 = eprratio4;
                data.ExhaustGasTemp1 = egt1;
                data.ExhaustGasTemp2 = egt2;
                data.ExhaustGasTemp3 = egt3;
                data.ExhaustGasTemp4 = egt4;
                data.HobbsHours = hobbshrs;
                data.HobbsMinutes = hobbsmin;
                data.HobbsSeconds = hobbssec;
                data.InterTurbineTemp1 = itt1;
                data.InterTurbineTemp2 = itt2;
                data.InterTurbineTemp3 = itt3;
                data.InterTurbineTemp4 = itt4;
                data.Magnetos1 = magnetos1;
                data.Magnetos2 = magnetos2;
                data.Magnetos3 = magnetos3;
                data.Magnetos4 = magnetos4;
                data.ManifoldPress1 = map1;
                data.ManifoldPress2 = map2;
                data.ManifoldPress3 = map3;
                data.ManifoldPress4 = map4;
                data.MastMoment = mastmoment;
                data.N1Percent1 = n1_1;
                data.N1Percent2 = n1_2;
                data.N1Percent3 = n1_3;
                data.N1Percent4 = n1_4;
                data.N2Percent1 = n2_1;
                data.N2Percent2 = n2_2;
                data.N2Percent3 = n2_3;
                data.N2Percent4 = n2_4;
                data.OilPress1 = oilpress1;
                data.OilPress2 = oilpress2;
                data.OilPress3 = oilpress3;
                data.OilPress4 = oilpress4;
                data.OilTemp1 = oiltemp1;
                data.OilTemp2 = oiltemp2;
                data.OilTemp3 = oiltemp3;
                data.OilTemp4 = oiltemp4;
                data.PropIsDisc1 = propisdisc1;
                data.PropIsDisc2 = propisdisc2;
                data.PropIsDisc3 = propisdisc3;
                data.PropIsDisc4 = propisdisc4;
                data.PropMinRPM = propmin;
                data.PropMaxRPM = propmax;
                data.RadTemp1 = radtemp1;
                data.RadTemp2 = radtemp2;
                data.RadTemp3 = radtemp3;
                data.RadTemp4 = radtemp4;
                data.RPMEngine1 = rpmeng1;
                data.RPMEngine2 = rpmeng2;
                data.RPMEngine3 = rpmeng3;
                data.RPMEngine4 = rpmeng4;
                data.PropSync = propsync;
                data.RPMProp1 = rpmprop1;
                data.RPMProp2 = rpmprop2;
                data.RPMProp3 = rpmprop3;
                data.RPMProp4 = rpmprop4;
                data.Starter1Running = starter1running;
                data.Starter2Running = starter2running;
                data.Starter3Running = starter3running;
                data.Starter4Running = starter4running;
                data.Torque1 = torque1;
                data.Torque2 = torque2;
                data.Torque3 = torque3;
                data.Torque4 = torque4;
                data.TorqueBug1 = torquebug1;
                data.TorqueBug2 = torquebug2;
                data.TorqueBug3 = torquebug3;
                data.TorqueBug4 = torquebug4;
                data.TorqueLed1 = torqueled1;
                data.TorqueLed2 = torqueled2;
                data.TorqueLed3 = torqueled3;
                data.TorqueLed4 = torqueled4;
                data.TransOilPress = transoilpress;
                data.TransOilTemp = transoiltemp;
                // Rewinds so the new image overwrites the previous one at offset 0, where read
                // looks for it.
                mmvStreamData.Seek(0, SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);
            }
            catch { }
        }
    }
}
