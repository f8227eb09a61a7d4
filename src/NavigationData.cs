/*
 * Publishes navigation readings to another process and reads them back through a named 4096-byte
 * shared memory region that holds one BinaryFormatter image of a Values object. openOrCreate
 * attaches the static view, and initialize builds a zeroed snapshot and can publish it. write
 * fills the snapshot from its arguments and serializes it at offset 0, and read decodes the image
 * at offset 0 into a new snapshot. All methods share the static data field, which holds whatever
 * the last initialize, successful read or write left behind.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap {
    /// <summary>
    /// One of three stores of cockpit state shared with another program. Every member is static, so
    /// a process holds one mapping, one view and one cached snapshot for this store; call
    /// openOrCreate before initialize(true), read or write, or they find a null view: writes fail
    /// and read returns the cached snapshot.
    /// </summary>
    public class NavigationData {
        public static MemoryMappedFile mmfData;
        /// <summary>
        /// Null until initialize runs. read replaces it with a new object while write changes it in
        /// place, so a Values returned by read changes under its caller when write is called later.
        /// </summary>
        public static Values data;
        public static MemoryMappedViewStream mmvStreamData;

        /// <summary>
        /// One formatter serves both directions, and while deserializing it resolves type names
        /// through the ValuesBinder built for Values.
        /// </summary>
        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };

        public static void openOrCreate() {
            try {
                // Any process that opens the same name from StringCache.Get shares these bytes. If
                // this call or the view call throws, the empty catch leaves the fields as they
                // were, which can mean a mapping without a view.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750344), 4096, MemoryMappedFileAccess.ReadWrite);
                mmvStreamData = mmfData.CreateViewStream(0, 4096);
            } catch {
            }
        }

        public static void initialize() {
            initialize(false);
        }

        /// <summary>
        /// The snapshot is rebuilt before the view is touched, so with no view the publish step
        /// fails but data is still reset.
        /// </summary>
        public static void initialize(bool writeToMM) {
            try {
                data = new Values();

                data.ADF1Bearing = 0;
                data.ADF1HdgCopilot = 0;
                data.ADF1HdgPilot = 0;
                data.ADF2Bearing = 0;
                data.ADF2HdgCopilot = 0;
                data.ADF2HdgPilot = 0;
                data.CommandedCourse = 0;
                data.DMESRC = 0;
                data.N1BRG = 0;
                data.N1DME = 0;
                data.N1DIS = 0;
                data.N1HDEFCopilot = 0;
                data.N1HDEFPilot = 0;
                data.N1OBSCopilot = 0;
                data.N1OBSPilot = 0;
                data.N1TFCopilot = 0;
                data.N1TFPilot = 0;
                data.N1GS = 0;
                data.N1VDEFCopilot = 0;
                data.N1VDEFPilot = 0;
                // ID strings start as string.Empty rather than null, while write stores whatever
                // strings it is passed, null included.
                data.N1ID = string.Empty;
                data.N1RAD = 0;
                data.N1SPD = 0;
                data.N1TYP = 0;
                data.N2BRG = 0;
                data.N2DME = 0;
                data.N2DIS = 0;
                data.N2HDEFCopilot = 0;
                data.N2HDEFPilot = 0;
                data.N2OBSCopilot = 0;
                data.N2OBSPilot = 0;
                data.N2TFCopilot = 0;
                data.N2TFPilot = 0;
                data.N2GS = 0;
                data.N2VDEFCopilot = 0;
                data.N2VDEFPilot = 0;
                data.N2ID = string.Empty;
                data.N2RAD = 0;
                data.N2SPD = 0;
                data.N2TYP = 0;
                data.NDB1ID = string.Empty;
                data.NDB2ID = string.Empty;

                if (writeToMM) {
                    // Rewinding matters because the view position stays where the last serialize
                    // or read left it. Without it the new image would land after the old one, and
                    // read, which starts at offset 0, would keep decoding the old image.
                    mmvStreamData.Seek(0, SeekOrigin.Begin);

                    formatter.Serialize(mmvStreamData, data);
                }
            } catch {
            }
        }

        /// <summary>
        /// With a null or unreadable view no decode is attempted, and the cached snapshot is
        /// returned, which is null before initialize.
        /// </summary>
        public static Values read() {
            if (mmvStreamData != null && mmvStreamData.CanRead) {
                try {
                    // The whole view is copied because nothing records the image length. The
                    // formatter stops at its own end record, so trailing bytes, such as leftovers
                    // of a longer earlier image, are ignored.
                    byte[] buf = new byte[4096];

                    mmvStreamData.Seek(0, SeekOrigin.Begin);

                    mmvStreamData.Read(buf, 0, 4096);

                    data = (Values)formatter.Deserialize(new MemoryStream(buf));
                } catch {
                }
            }

            return data;
        }

        /// <summary>
        /// Arguments are positional and many share a type, so a swapped pair compiles and is
        /// published unnoticed. commandedcourse is the last parameter although its field is
        /// assigned right after the ADF values.
        /// </summary>
        public static void write(double adf1bearing, double adf1hdgcopilot, double adf1hdgpilot, double adf2bearing, double adf2hdgcopilot, double adf2hdgpilot, int dmesrc, double n1brg, int n1dme, double n1dis, double n1hdefcopilot, double n1hdefpilot, double n1obscopilot, double n1obspilot, int n1tfcopilot, int n1tfpilot, int n1gs, double n1vdefcopilot, double n1vdefpilot, string n1id, double n1rad, double n1spd, int n1typ, double n2brg, int n2dme, double n2dis, double n2hdefcopilot, double n2hdefpilot, double n2obscopilot, double n2obspilot, int n2tfcopilot, int n2tfpilot, int n2gs, double n2vdefcopilot, double n2vdefpilot, string n2id, double n2rad, double n2spd, int n2typ, string ndb1id, string ndb2id, double commandedcourse) {
            try {
                // Needs data set by initialize or read first. With data null this line throws, the
                // catch ends the call and nothing is published.
                data.ADF1Bearing = adf1bearing;
                data.ADF1HdgCopilot = adf1hdgcopilot;
                data.ADF1HdgPilot = adf1hdgpilot;
                data.ADF2Bearing = adf2bearing;
                data.ADF2HdgCopilot = adf2hdgcopilot;
                data.ADF2HdgPilot = adf2hdgpilot;
                data.CommandedCourse = commandedcourse;
                data.DMESRC = dmesrc;
                data.N1BRG = n1brg;
                data.N1DME = n1dme;
                data.N1DIS = n1dis;
                data.N1HDEFCopilot = n1hdefcopilot;
                data.N1HDEFPilot = n1hdefpilot;
                data.N1OBSCopilot = n1obscopilot;
                data.N1OBSPilot = n1obspilot;
                data.N1TFCopilot = n1tfcopilot;
                data.N1TFPilot = n1tfpilot;
                data.N1GS = n1gs;
                data.N1VDEFCopilot = n1vdefcopilot;
                data.N1VDEFPilot = n1vdefpilot;
                data.N1ID = n1id;
                data.N1RAD = n1rad;
                data.N1SPD = n1spd;
                data.N1TYP = n1typ;
                data.N2BRG = n2brg;
                data.N2DME = n2dme;
                data.N2DIS = n2dis;
                data.N2HDEFCopilot = n2hdefcopilot;
                data.N2HDEFPilot = n2hdefpilot;
                data.N2OBSCopilot = n2obscopilot;
                data.N2OBSPilot = n2obspilot;
                data.N2TFCopilot = n2tfcopilot;
                data.N2TFPilot = n2tfpilot;
                data.N2GS = n2gs;
                data.N2VDEFCopilot = n2vdefcopilot;
                data.N2VDEFPilot = n2vdefpilot;
                data.N2ID = n2id;
                data.N2RAD = n2rad;
                data.N2SPD = n2spd;
                data.N2TYP = n2typ;
                data.NDB1ID = ndb1id;
                data.NDB2ID = ndb2id;

                mmvStreamData.Seek(0, SeekOrigin.Begin);

                // The image must fit in the 4096-byte view, which cannot grow, and longer ID
                // strings make the image longer.
                formatter.Serialize(mmvStreamData, data);
            } catch {
            }
        }

        /// <summary>
        /// BinaryFormatter requires Serializable and writes these fields by name and type, so
        /// renaming, retyping or removing one changes what the other program can decode.
        /// </summary>
        [Serializable]
        public class Values {
            public double ADF1Bearing;
            public double ADF1HdgCopilot;
            public double ADF1HdgPilot;
            public double ADF2Bearing;
            public double ADF2HdgCopilot;
            public double ADF2HdgPilot;
            public double CommandedCourse;

            public int DMESRC;
            public double N1BRG;
            public int N1DME;
            public double N1DIS;
            public double N1HDEFCopilot;
            public double N1HDEFPilot;
            public double N1OBSCopilot;
            public double N1OBSPilot;
            public int N1TFCopilot;
            public int N1TFPilot;
            public int N1GS;
            public double N1VDEFCopilot;
            public double N1VDEFPilot;
            public string N1ID;
            public double N1RAD;
            public double N1SPD;
            public int N1TYP;

            public double N2BRG;
            public int N2DME;
            public double N2DIS;
            public double N2HDEFCopilot;
            public double N2HDEFPilot;
            public double N2OBSCopilot;
            public double N2OBSPilot;
            public int N2TFCopilot;
            public int N2TFPilot;
            public int N2GS;
            public double N2VDEFCopilot;
            public double N2VDEFPilot;
            public string N2ID;
            public double N2RAD;
            public double N2SPD;
            public int N2TYP;

            public string NDB1ID;
            public string NDB2ID;
        }
    }
}
