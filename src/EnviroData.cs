/*
 * Exchanges one environment record, made of date, elapsed, local and Zulu times, temperatures,
 * wind and lighting values, through a named 2048-byte shared memory block. Static fields hold the
 * mapping, a single view stream and a cached record. openOrCreate opens the view, initialize
 * zeroes the cache and can publish it, write fills the cache and serializes it at offset 0, and
 * read deserializes that image back into the cache. openOrCreate and initialize must come before
 * write. Exceptions are swallowed, so failures show only as unchanged state.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
namespace MemoryMap
{
    public class EnviroData
    {
        [Serializable]
        public class Values
        {
            public int CurrentDay;
            public int CurrentMonth;
            public double ElapsedTime;
            public int ElapsedTimeHours;
            public int ElapsedTimeMinutes;
            public int ElapsedTimeSeconds;
            public double InstrumentBrightness;
            public double IsDark;
            public int LocalTimeHours;
            public int LocalTimeMinutes;
            public int LocalTimeSeconds;
            public double OutsideTempF;
            public double OutsideTempC;
            public int TimerMode;
            public double WindDirDeg;
            public double WindSpeedKts;
            public int ZuluTimeHours;
            public int ZuluTimeMinutes;
            public int ZuluTimeSeconds;
        }
        public static MemoryMappedFile mmfData;
        public static Values data;
        public static MemoryMappedViewStream mmvStreamData;
        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };
        public static void openOrCreate()
        {
            try
            {
                // The 2048-byte size must match the view and the read buffer below. If this fails,
                // the fields stay null and read returns the cached record.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750738), 2048, MemoryMappedFileAccess.ReadWrite);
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
        /// writeToMM true also publishes the zeroed record, which needs a successful openOrCreate.
        /// The local reset happens either way.
        /// </summary>
        public static void initialize(bool writeToMM)
        {
            try
            {
                data = new Values();
                data.CurrentDay = 0;
                data.CurrentMonth = 0;
                data.ElapsedTime = 0;
                data.ElapsedTimeHours = 0;
                data.ElapsedTimeMinutes = 0;
                data.ElapsedTimeSeconds = 0;
                data.InstrumentBrightness = 0;
                data.IsDark = 0;
                data.LocalTimeHours = 0;
                data.LocalTimeMinutes = 0;
                data.LocalTimeSeconds = 0;
                data.OutsideTempC = 0;
                data.OutsideTempF = 0;
                data.TimerMode = 0;
                data.WindDirDeg = 0;
                data.WindSpeedKts = 0;
                data.ZuluTimeHours = 0;
                data.ZuluTimeMinutes = 0;
                data.ZuluTimeSeconds = 0;
                if (writeToMM)
                {
                    mmvStreamData.Seek(0, SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch { }
        }
        /// <summary>
        /// On a failed deserialization, data keeps its previous value, which may be null. Bytes
        /// after the image in the 2048-byte buffer are ignored.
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
        /// Parameters are positional and differ from the field order. elapsedtime comes last, and
        /// outsidetempC comes before outsidetempF. isDark is an int widened into the double field
        /// IsDark, so 1 becomes 1.0. data must be non-null; otherwise the first assignment throws
        /// and nothing is written.
        /// </summary>
        public static void write(int currentDay, int currentMonth, int elapsedHours, int elapsedMinutes, int elapsedSeconds, double instrumentBrightness, int isDark, int localHours,
            int localMinutes, int localSeconds, double outsidetempC, double outsidetempF, int timerMode, double windDir, double windSpeed,
            int zuluHours, int zuluMinutes, int ZuluSeconds, double elapsedtime)
        {
            try
            {
                data.CurrentDay = currentDay;
                data.CurrentMonth = currentMonth;
                data.ElapsedTime = elapsedtime;
                data.ElapsedTimeHours = elapsedHours;
                data.ElapsedTimeMinutes  = elapsedMinutes;
                data.ElapsedTimeSeconds = elapsedSeconds;
                data.InstrumentBrightness = instrumentBrightness;
                data.IsDark = isDark;
                data.LocalTimeHours = localHours;
                data.LocalTimeMinutes = localMinutes;
                data.LocalTimeSeconds = localSeconds;
                data.OutsideTempC = outsidetempC;
                data.OutsideTempF = outsidetempF;
                data.TimerMode = timerMode;
                data.WindDirDeg = windDir;
                data.WindSpeedKts = windSpeed;
                data.ZuluTimeHours = zuluHours;
                data.ZuluTimeMinutes = zuluMinutes;
                data.ZuluTimeSeconds = ZuluSeconds;
                // Rewinds so this image replaces the previous one at offset 0, where read starts.
                mmvStreamData.Seek(0, SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);

            }
            catch { }
        }
    }
}
