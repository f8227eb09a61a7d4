/*
 * Shares a horizontal-situation snapshot with paired pilot and copilot values through a 2048-byte
 * named memory area. openOrCreate maps the area and keeps a view stream. initialize puts a default
 * Values object into the static data field and can also store it, write overwrites that object and
 * serializes it from offset zero, and read decodes the area back into data. The members are static
 * and each one swallows its exceptions, so openOrCreate must succeed and initialize must run
 * before write has any effect.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap
{
    public class HSIData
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
                // The 2048 here, the view length and read's buffer length must stay equal.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750307), 2048, MemoryMappedFileAccess.ReadWrite);
                mmvStreamData = mmfData.CreateViewStream(0, 2048);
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
                // A fresh object replaces any earlier snapshot, so fields not listed here would
                // still start at zero.
                data = new Values();
                data.Arc = 0;
                data.ArrowDBL = 0.0;
                data.ArrowSGL = 0.0;
                data.BRGCopilot = 0.0;
                data.BRGPilot = 0.0;
                data.CRSCopilot = 0.0;
                data.CRSPilot = 0.0;
                data.DMECopilot = 0;
                data.DMEPilot = 0;
                data.DISCopilot = 0.0;
                data.DISPilot = 0.0;
                // The GS pair starts at 1. These are the only nonzero defaults in this block.
                data.GSCopilot = 1;
                data.GSPilot = 1;
                data.HDEFCopilot = 0.0;
                data.HDEFPilot = 0.0;
                data.RADCopilot = 0.0;
                data.RADPilot = 0.0;
                data.SPDCopilot = 0.0;
                data.SPDPilot = 0.0;
                data.SRCCopilot = 0;
                data.SRCPilot = 0;
                data.TFCopilot = 0;
                data.TFPilot = 0;
                data.VDEFCopilot = 0.0;
                data.VDEFPilot = 0.0;

                // Needs a successful openOrCreate. Otherwise the null stream throws into the catch
                // and only the local snapshot is reset.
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
                    // Copies the whole 2048-byte view and decodes the copy. If the stream is
                    // missing or decoding fails, the cached data is returned.
                    byte[] buffer = new byte[2048];
                    mmvStreamData.Seek(0, System.IO.SeekOrigin.Begin);
                    mmvStreamData.Read(buffer, 0, 2048);
                    data = (Values)formatter.Deserialize(new System.IO.MemoryStream(buffer));
                }
                catch { }
            }
            return data;
        }

        /// <summary>
        /// Each pair takes its copilot argument before its pilot argument, and the arrow values and
        /// arc come last. Values declares Arc first, so callers must follow this parameter order
        /// rather than the field order.
        /// </summary>
        public static void write(double crscopilot, double crspilot, int dmecopilot, int dmepilot, double discopilot, double dispilot, int gscopilot, int gspilot, double hdefcopilot, double hdefpilot, double radcopilot,
            double radpilot, double brgcopilot, double brgpilot, double spdcopilot, double spdpilot, int srccopilot, int srcpilot, int tfcopilot, int tfpilot, double vdefcopilot, double vdefpilot, double arrowsgl, double arrowdbl, int arc)
        {
            // If initialize hasn't created data, the first assignment throws and nothing is
            // stored.
            try
            {
                data.Arc = arc;
                data.ArrowDBL = arrowdbl;
                data.ArrowSGL = arrowsgl;
                data.BRGCopilot = brgcopilot;
                data.BRGPilot = brgpilot;
                data.CRSCopilot = crscopilot;
                data.CRSPilot = crspilot;
                data.DMECopilot = dmecopilot;
                data.DMEPilot = dmepilot;
                data.DISCopilot = discopilot;
                data.DISPilot = dispilot;
                data.GSCopilot = gscopilot;
                data.GSPilot = gspilot;
                data.HDEFCopilot = hdefcopilot;
                data.HDEFPilot = hdefpilot;
                data.RADCopilot = radcopilot;
                data.RADPilot = radpilot;
                data.SPDCopilot = spdcopilot;
                data.SPDPilot = spdpilot;
                data.SRCCopilot = srccopilot;
                data.SRCPilot = srcpilot;
                data.TFCopilot = tfcopilot;
                data.TFPilot = tfpilot;
                data.VDEFCopilot = vdefcopilot;
                data.VDEFPilot = vdefpilot;

                // Seeking to zero makes each snapshot overwrite the last from the start. The
                // serialized object must fit in 2048 bytes, or Serialize throws into the catch.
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
            public int Arc;
            public double ArrowDBL;
            public double ArrowSGL;
            public double BRGCopilot;
            public double BRGPilot;
            public double CRSCopilot;
            public double CRSPilot;
            public int DMECopilot;
            public int DMEPilot;
            public double DISCopilot;
            public double DISPilot;
            public int GSCopilot;
            public int GSPilot;
            public double HDEFCopilot;
            public double HDEFPilot;
            public double RADCopilot;
            public double RADPilot;
            public double SPDCopilot;
            public double SPDPilot;
            public int SRCCopilot;
            public int SRCPilot;
            public int TFCopilot;
            public int TFPilot;
            public double VDEFCopilot;
            public double VDEFPilot;
        }
    }
}
