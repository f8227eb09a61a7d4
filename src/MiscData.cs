/*
 * Shares session state and encoder step settings through a 1024-byte named memory area. The state
 * covers simulator and registration text, pause, shutdown and received flags, and slow, medium and
 * fast steps for five controls. openOrCreate maps the area, and initialize builds defaults in the
 * static data field and can also store them. write overwrites that object and serializes it from
 * offset zero, and read decodes the area back into data. Each method swallows its exceptions.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap
{
    public class MiscData
    {
        public static MemoryMappedFile mmfData;
        public static Values data;
        public static MemoryMappedViewStream mmvStreamData;

        /// <summary>
        /// The Binder is built from this file's nested Values type and is consulted when read
        /// resolves the stored type names.
        /// </summary>
        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };

        public static void openOrCreate()
        {
            try
            {
                // The 1024 here, the view length and read's buffer length must stay equal.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750321), 1024, MemoryMappedFileAccess.ReadWrite);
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
                // The three text fields start empty rather than null.
                data = new Values();
                data.Simulator = string.Empty;
                data.AircraftRegistration = string.Empty;
                data.PanelSwitchingID = string.Empty;
                // SimPaused starts at 1 and ShutDown at a StringCache value, so a reader that sees
                // only the defaults gets these, not zero and empty.
                data.SimPaused = 1;
                data.ShutDown = StringCache.Get(-1157750336);
                data.DataReceived = 0;
                // Each control has a slow, medium and fast step. These rise 1, 6, 12 for ADF, CRS,
                // BUG and OBS, and 10, 100, 400 for DH.
                data.encoderSlowADF = 1.0;
                data.encoderMediumADF = 6.0;
                data.encoderFastADF = 12.0;
                data.encoderSlowCRS = 1.0;
                data.encoderMediumCRS = 6.0;
                data.encoderFastCRS = 12.0;
                data.encoderSlowBUG = 1.0;
                data.encoderMediumBUG = 6.0;
                data.encoderFastBUG = 12.0;
                data.encoderSlowOBS = 1.0;
                data.encoderMediumOBS = 6.0;
                data.encoderFastOBS = 12.0;
                data.encoderSlowDH = 10.0;
                data.encoderMediumDH = 100.0;
                data.encoderFastDH = 400.0;

                if (writeToMM)
                {
                    // Needs a successful openOrCreate. Otherwise the null stream throws into the
                    // catch and only the local snapshot is reset.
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
                    // Copies the whole 1024-byte view and decodes the copy. If the stream is
                    // missing or decoding fails, the cached data is returned.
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
        /// The three strings come first, then the two ints around shutdown, then the encoder
        /// triples in ADF, CRS, BUG, OBS, DH order. Values declares OBS first, so callers must
        /// match by parameter position.
        /// </summary>
        public static void write(string simualtor, string aircraftreg, string aircraftregforpanel, int simpaused, string shutdown, int datareceived,
            double encoderSlowADF, double encoderMediumADF, double encoderFastADF, double encoderSlowCRS, double encoderMediumCRS, double encoderFastCRS, double encoderSlowBUG, double encoderMediumBUG, double encoderFastBUG,
            double encoderSlowOBS, double encoderMediumOBS, double encoderFastOBS, double encoderSlowDH, double encoderMediumDH, double encoderFastDH
            )
        {
            // If initialize hasn't created data, the first assignment throws and nothing is
            // stored.
            try
            {
                data.Simulator = simualtor;
                data.AircraftRegistration = aircraftreg;
                data.PanelSwitchingID= aircraftregforpanel;
                data.SimPaused = simpaused;
                data.ShutDown = shutdown;
                data.DataReceived = datareceived;
                data.encoderSlowADF = encoderSlowADF;
                data.encoderMediumADF = encoderMediumADF;
                data.encoderFastADF = encoderFastADF;
                data.encoderSlowCRS = encoderSlowCRS;
                data.encoderMediumCRS = encoderMediumCRS;
                data.encoderFastCRS = encoderFastCRS;
                data.encoderSlowBUG = encoderSlowBUG;
                data.encoderMediumBUG = encoderMediumBUG;
                data.encoderFastBUG = encoderFastBUG;
                data.encoderSlowOBS = encoderSlowOBS;
                data.encoderMediumOBS = encoderMediumOBS;
                data.encoderFastOBS = encoderFastOBS;
                data.encoderSlowDH = encoderSlowDH;
                data.encoderMediumDH = encoderMediumDH;
                data.encoderFastDH = encoderFastDH;


                // The four strings make the serialized size vary. Long text can push the object
                // past 1024 bytes, where Serialize throws into the catch.
                mmvStreamData.Seek(0, SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);
            }
            catch { }
        }

        /// <summary>
        /// Field names and types are part of the stored form, so every process sharing the area
        /// needs this definition.
        /// </summary>
        [Serializable]
        public class Values
        {
            public string Simulator;
            public string AircraftRegistration;
            public string PanelSwitchingID;
            public int SimPaused;
            public string ShutDown;
            public int DataReceived;
            public double encoderSlowOBS;
            public double encoderMediumOBS;
            public double encoderFastOBS;
            public double encoderSlowCRS;
            public double encoderMediumCRS;
            public double encoderFastCRS;
            public double encoderSlowADF;
            public double encoderMediumADF;
            public double encoderFastADF;
            public double encoderSlowBUG;
            public double encoderMediumBUG;
            public double encoderFastBUG;
            public double encoderSlowDH;
            public double encoderMediumDH;
            public double encoderFastDH;
        }
    }
}
