/*
 * Shares nineteen slots of position and speed values with other processes through a named
 * 4096-byte memory-mapped region. openOrCreate must run first to set up the shared view stream.
 * initialize builds the static local Values copy, and write updates one slot of it before
 * serializing the whole object at offset 0. read deserializes the region back into that same
 * static copy. Every method swallows its exceptions, so a failure leaves the static fields as they
 * were.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap
{
    public class AIAircraftData
    {
        public static MemoryMappedFile mmfData;
        public static Values data;
        public static MemoryMappedViewStream mmvStreamData;

        /// <summary>
        /// The binder is built for the nested Values type and applies when read deserializes the
        /// shared bytes.
        /// </summary>
        public static BinaryFormatter formatter = new BinaryFormatter() { Binder = new ValuesBinder(typeof(Values)) };

        public static void openOrCreate()
        {
            try
            {
                // Both the region and the view span 4096 bytes. If this fails, mmfData and
                // mmvStreamData stay null, and read then returns the local copy unchanged.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750533), 4096, MemoryMappedFileAccess.ReadWrite);
                mmvStreamData = mmfData.CreateViewStream(0, 4096);
            }
            catch
            {
            }
        }

        public static void initialize()
        {
            initialize(false);
        }

        public static void initialize(bool writeToMM)
        {
            try
            {
                data = new Values();
                // Nineteen entries per array set the slot range that write accepts, 0 through 18.
                data.Elevation = new double[19];
                data.Latitude = new double[19];
                data.Longitude = new double[19];
                data.Speed1 = new double[19];
                data.Speed2 = new double[19];
                data.Speed3 = new double[19];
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
            if (mmvStreamData != null && mmvStreamData.CanRead)
            {
                try
                {
                    byte[] buffer = new byte[4096];
                    mmvStreamData.Seek(0, SeekOrigin.Begin);
                    mmvStreamData.Read(buffer, 0, 4096);
                    // If the read or the deserialize fails, data keeps its previous value, which
                    // is null if initialize has not run.
                    data = (Values)formatter.Deserialize(new MemoryStream(buffer));
                }
                catch
                {
                }
            }
            return data;
        }

        public static void write(int index, double ele, double latitude, double longitude, double speed1, double speed2, double speed3)
        {
            try
            {
                // For example, index 18 updates the last slot, while 19 or -1 is silently ignored
                // and nothing is written.
                if (index >= 0 && index <= 18)
                {
                    data.Elevation[index] = ele;
                    data.Latitude[index] = latitude;
                    data.Longitude[index] = longitude;
                    data.Speed1[index] = speed1;
                    data.Speed2[index] = speed2;
                    data.Speed3[index] = speed3;
                    // The whole local object is reserialized, so the other slots in the region
                    // take whatever this copy last held rather than anything other processes wrote
                    // since the last read.
                    mmvStreamData.Seek(0, SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch
            {
            }
        }

        [Serializable()]
        public class Values
        {
            public double[] Elevation;
            public double[] Latitude;
            public double[] Longitude;
            public double[] Speed1;
            public double[] Speed2;
            public double[] Speed3;
        }
    }
}
