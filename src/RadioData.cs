/*
 * Shares radio tuning, power and transponder values with another process through a named 2048-byte
 * shared region. It uses the same open, initialize, write and read sequence as the navigation
 * store, but with its own mapping name, view, snapshot and formatter. Frequencies and standby
 * values are doubles while power and transponder settings are ints, and write republishes all of
 * them together on each call.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap {
    public class RadioData {
        /// <summary>
        /// These statics are separate from the other stores' fields, so each store must be opened
        /// and initialized on its own.
        /// </summary>
        public static MemoryMappedFile mmfData;
        public static Values data;
        public static MemoryMappedViewStream mmvStreamData;

        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };

        public static void openOrCreate() {
            try {
                // This store is half the navigation store's size: 2048 bytes for both capacity and
                // view, and read and write assume the image stays inside that range.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750365), 2048, MemoryMappedFileAccess.ReadWrite);
                mmvStreamData = mmfData.CreateViewStream(0, 2048);
            } catch {
            }
        }

        /// <summary>
        /// Resets only the local snapshot and does not touch shared memory.
        /// </summary>
        public static void initialize() {
            initialize(false);
        }

        public static void initialize(bool writeToMM) {
            try {
                data = new Values();

                data.ADF1 = 0;
                data.ADF1Pwr = 0;
                data.ADF1STBY = 0;
                data.ADF2 = 0;
                data.ADF2Pwr = 0;
                data.ADF2STBY = 0;
                data.COM1 = 0;
                data.COM1_833 = 0;
                data.COM1Pwr = 0;
                data.COM1STBY = 0;
                data.COM1STBY_833 = 0;
                data.COM2 = 0;
                data.COM2_833 = 0;
                data.COM2Pwr = 0;
                data.COM2STBY = 0;
                data.COM2STBY_833 = 0;
                data.DME = 0;
                data.DMEA1 = 0;
                data.DMEA2 = 0;
                data.DMEN1 = 0;
                data.DMEN2 = 0;
                data.DMEPwr = 0;
                data.DMESTBY = 0;
                data.NAV1 = 0;
                data.NAV1Pwr = 0;
                data.NAV1STBY = 0;
                data.NAV2 = 0;
                data.NAV2Pwr = 0;
                data.NAV2STBY = 0;
                data.XIDNT = 0;
                data.XLIGHT = 0;
                data.XPMODE = 0;
                data.XPNDR = 0;

                // Passing true overwrites the other program's view of the radios with zeros. A
                // missing view makes the Seek throw, and the catch takes it after data is already
                // reset.
                if (writeToMM) {
                    mmvStreamData.Seek(0, SeekOrigin.Begin);

                    formatter.Serialize(mmvStreamData, data);
                }
            } catch {
            }
        }

        /// <summary>
        /// On any read or decode failure the cached snapshot is returned unchanged, so callers
        /// cannot tell fresh data from stale, also when openOrCreate has not built the view.
        /// </summary>
        public static Values read() {
            if (mmvStreamData != null && mmvStreamData.CanRead) {
                try {
                    // The buffer size matches the 2048-byte view, so the full region is copied and
                    // the formatter reads only as far as its end record.
                    byte[] buf = new byte[2048];

                    mmvStreamData.Seek(0, SeekOrigin.Begin);

                    mmvStreamData.Read(buf, 0, 2048);

                    data = (Values)formatter.Deserialize(new MemoryStream(buf));
                } catch {
                }
            }

            return data;
        }

        /// <summary>
        /// Argument order follows the field order of Values, so adding a field means changing this
        /// signature and every caller together. Ints and doubles alternate, and an int passed where
        /// a double is expected converts implicitly without error.
        /// </summary>
        public static void write(double adf1, int adf1pwr, double adf1stby, double adf2, int adf2pwr, double adf2stby, double com1, double com1_833, int com1pwr, double com1stby, double com1stby_833, double com2, double com2_833, int com2pwr, double com2stby, double com2stby_833, double dme, double dmea1, double dmea2, double dmen1, double dmen2, int dmepwr, double dmestby, double nav1, int nav1pwr, double nav1stby, double nav2, int nav2pwr, double nav2stby, int xident, int xlight, int xpmode, int xpndr) {
            try {
                // Throws while data is null, so write does nothing until initialize or a
                // successful read has created a snapshot.
                data.ADF1 = adf1;
                data.ADF1Pwr = adf1pwr;
                data.ADF1STBY = adf1stby;
                data.ADF2 = adf2;
                data.ADF2Pwr = adf2pwr;
                data.ADF2STBY = adf2stby;
                data.COM1 = com1;
                data.COM1_833 = com1_833;
                data.COM1Pwr = com1pwr;
                data.COM1STBY = com1stby;
                data.COM1STBY_833 = com1stby_833;
                data.COM2 = com2;
                data.COM2_833 = com2_833;
                data.COM2Pwr = com2pwr;
                data.COM2STBY = com2stby;
                data.COM2STBY_833 = com2stby_833;
                data.DME = dme;
                data.DMEA1 = dmea1;
                data.DMEA2 = dmea2;
                data.DMEN1 = dmen1;
                data.DMEN2 = dmen2;
                data.DMEPwr = dmepwr;
                data.DMESTBY = dmestby;
                data.NAV1 = nav1;
                data.NAV1Pwr = nav1pwr;
                data.NAV1STBY = nav1stby;
                data.NAV2 = nav2;
                data.NAV2Pwr = nav2pwr;
                data.NAV2STBY = nav2stby;
                data.XIDNT = xident;
                data.XLIGHT = xlight;
                data.XPMODE = xpmode;
                data.XPNDR = xpndr;

                // Starting at offset 0 overwrites the earlier image in place, where read expects
                // it.
                mmvStreamData.Seek(0, SeekOrigin.Begin);

                // If serializing throws, data keeps the new values although the shared bytes may
                // not match them.
                formatter.Serialize(mmvStreamData, data);
            } catch {
            }
        }

        /// <summary>
        /// The serialized form of this class, its field names and types, is what the reading
        /// program must match.
        /// </summary>
        [Serializable]
        public class Values {
            public double ADF1;
            public int ADF1Pwr;
            public double ADF1STBY;
            public double ADF2;
            public int ADF2Pwr;
            public double ADF2STBY;
            public double COM1;
            public double COM1_833;
            public int COM1Pwr;
            public double COM1STBY;
            public double COM1STBY_833;
            public double COM2;
            public double COM2_833;
            public int COM2Pwr;
            public double COM2STBY;
            public double COM2STBY_833;
            public double DME;
            public double DMEA1;
            public double DMEA2;
            public double DMEN1;
            public double DMEN2;
            public int DMEPwr;
            public double DMESTBY;
            public double NAV1;
            public int NAV1Pwr;
            public double NAV1STBY;
            public double NAV2;
            public int NAV2Pwr;
            public double NAV2STBY;
            public int XIDNT;
            public int XLIGHT;
            public int XPMODE;
            public int XPNDR;
        }
    }
}
