/*
 * Shares a position and navigation-target snapshot through a 1024-byte named memory area.
 * openOrCreate maps it, initialize resets the static data field and can also store it, write
 * overwrites that object and serializes it from offset zero, and read decodes the area back into
 * data. Failures in any step are caught silently, leaving the cached snapshot as the result.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap
{
    public class GPSData
    {
        public static MemoryMappedFile mmfData;
        public static Values data;
        public static MemoryMappedViewStream mmvStreamData;

        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };

        public static void openOrCreate()
        {
            try
            {
                // The 1024 here, the view length and read's buffer length must stay equal.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750293), 1024, MemoryMappedFileAccess.ReadWrite);
                mmvStreamData = mmfData.CreateViewStream(0, 1024);
            }
            catch { }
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
                data.Elevation = 0.0;
                data.Latitude = 0.0;
                data.Longitude = 0.0;
                data.Track = 0.0;
                data.GPSBRG = 0.0;
                data.GPSRAD = 0.0;
                data.GPSDIS = 0.0;
                // NAVID is the only string field, so its text length sets how much the serialized
                // size varies.
                data.NAVID = string.Empty;

                if (writeToMM)
                {
                    mmvStreamData.Seek(0, SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch { }
        }

        public static Values read()
        {
            // read structure from stream ----
            if (mmvStreamData != null && mmvStreamData.CanRead)
            {
                try
                {
                    // The buffer matches the 1024-byte view. A failed decode keeps the old cached
                    // data.
                    byte[] buffer = new byte[1024];
                    mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                    mmvStreamData.Read(buffer, 0, 1024);
                    data = (Values)formatter.Deserialize(new System.IO.MemoryStream(buffer));
                }
                catch { }
            }
            return data;
        }

        /// <summary>
        /// gpsid sits between track and gpsbrg but fills NAVID. gpsbrg comes before gpsrad, though
        /// Values declares GPSRAD first. Callers must match by position.
        /// </summary>
        public static void write(double elevation, double latitude, double longitude, double track, string gpsid, double gpsbrg, double gpsrad, double gpsdis)
        {
            try
            {
                data.Elevation = elevation;
                data.Latitude = latitude;
                data.Longitude = longitude;
                data.Track = track;
                data.GPSBRG = gpsbrg;
                data.GPSRAD = gpsrad;
                data.GPSDIS = gpsdis;
                data.NAVID = gpsid;

                // The object, including the gpsid text, must serialize within 1024 bytes. A long
                // identifier makes Serialize throw into the catch.
                mmvStreamData.Seek(0, SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);
            }
            catch { }
        }

        [Serializable]
        public class Values
        {
            public double Elevation;
            public double Latitude;
            public double Longitude;
            public double Track;
            public double GPSRAD;
            public double GPSBRG;
            public double GPSDIS;
            public string NAVID;
        }
    }
}
