/*
 * Keeps one record of nineteen flight values in a 2048-byte named shared-memory block, so
 * processes that open the same name see the same bytes. openOrCreate maps the block and must run
 * first. initialize fills the static data record and can publish it. write copies its arguments
 * into that record and serializes it over the start of the block, and read deserializes the block
 * back into data. Each method catches its own exceptions, so a failure shows only as data keeping
 * its previous value.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap
{
    public class CondorData
    {
        /// <summary>
        /// The binder accepts only this nested type, whose full name includes CondorData, so a
        /// record of another class's Values type found in this block fails to deserialize.
        /// </summary>
        [Serializable]   
        public class Values
        {
            public Double Time;
            public Double Airspeed;
            public Double Altitude;
            public Double Vario;
            public Double EVario;
            public Double NettoVario;
            public Double Integrator;
            public Double Compass;
            public Double YawString;
            public Double Pitch;
            public Double Bank;
            public Double Yaw;
            public Double SlipRate;
            public Double TurnRate;
            public Double RollRate;
            public Double PitchRate;
            public Double YawRate;
            public Double GForce;
            public Double RadioFreq;
        }

        public static MemoryMappedFile mmfData;
        /// <summary>
        /// The same instance is shared by every method. read replaces it and returns this very
        /// object, so a caller holding the result sees later write calls change its fields. write
        /// needs it to be non-null, which initialize or a successful read provides.
        /// </summary>
        public static Values data;
        public static MemoryMappedViewStream mmvStreamData;
        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };

        public static void openOrCreate()
        {
            try
            {
                // Opens the block if another process already created it under this name, otherwise
                // creates it. A failure leaves mmvStreamData null, which read checks for.
                mmfData = MemoryMappedFile.CreateOrOpen("CondorData", 2048, MemoryMappedFileAccess.ReadWrite);
                mmvStreamData = mmfData.CreateViewStream(0L, 2048);
            }
            catch { }
        }

        public static void initialize()
        {
            // Resets only the local record and leaves the shared block unchanged.
            initialize(false);
        }

        public static void initialize(bool writeToMM)
        {
            try
            {
                data = new Values();
                data.Time = 0;
                data.Airspeed = 0;
                data.Altitude = 0;
                data.Vario = 0;
                data.EVario = 0;
                data.NettoVario = 0;
                data.Integrator = 0;
                data.Compass = 0;
                data.YawString = 0;
                data.Pitch = 0;
                data.Bank = 0;
                data.Yaw = 0;
                data.SlipRate = 0;
                data.TurnRate = 0;
                data.RollRate = 0;
                data.PitchRate = 0;
                data.YawRate = 0;
                data.GForce = 0;
                data.RadioFreq = 0;

                // If the view is null because openOrCreate failed, Serialize throws and is caught,
                // but data has already been zeroed.
                if (writeToMM)
                {
                    mmvStreamData.Seek(0L, SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch { }

        }

        public static Values read()
        {
            //Вычитываем данные из памяти, преобразуем и передаем дальше
            if (mmvStreamData != null && mmvStreamData.CanRead)
            {
                try
                {
                    Byte[] readBytes = new Byte[2048];
                    mmvStreamData.Seek(0L, SeekOrigin.Begin);
                    mmvStreamData.Read(readBytes, 0, 2048);
                    // Deserialization stops at the end of the record, so bytes past it in the
                    // buffer are not read. On any failure data keeps its last value, and it stays
                    // null if initialize never ran.
                    data = (Values)formatter.Deserialize(new MemoryStream(readBytes));

                }
                catch { }
            }
            return data;
        }

        public static void write(
            Double time,
            Double airspeed,
            Double altitude,
            Double vario,
            Double evario,
            Double nettovario,
            Double integrator,
            Double compass,
            Double yawstring,
            Double pitch,
            Double bank,
            Double yaw,
            Double sliprate,
            Double turnrate,
            Double rollrate,
            Double pitchrate,
            Double yawrate,
            Double gforce,
            Double radiofreq)
        {

            try
            {

                // Throws while data is still null, and the catch then skips the write entirely.
                data.Time = time;
                data.Airspeed = airspeed;
                data.Altitude = altitude;

                data.Vario = vario;
                data.EVario = evario;
                data.NettoVario = nettovario;
                data.Integrator = integrator;
                data.Compass = compass;
                data.YawString = yawstring;
                data.Pitch = pitch;
                data.Bank = bank;
                data.Yaw = yaw;
                data.SlipRate = sliprate;
                data.TurnRate = turnrate;
                data.RollRate = rollrate;

                data.PitchRate = pitchrate;
                data.YawRate = yawrate;
                data.GForce = gforce;
                data.RadioFreq = radiofreq;

                // Rewinds so the record starts at offset zero, where read begins.
                mmvStreamData.Seek(0L, SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);

 
            }
            catch { }

        }


    }
}
