/*
 * Publishes sixty numeric values and sixty strings through a 4096-byte named shared-memory block,
 * following the same open, initialize, write and read sequence as CondorData but under its own
 * name. openOrCreate must succeed before anything reaches the block. initialize builds the static
 * record with empty strings rather than nulls. write replaces every field at once from its 120
 * arguments and copies the serialized record over the start of the block, and read rebuilds data
 * from the block. No method throws to its caller: failures are caught and leave data as it was.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.IO;

using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap
{
    /// <summary>
    /// Every member is static, so a process holds one record and one view for this block, shared by
    /// all code in that process.
    /// </summary>
    public class CustomData
    {

        /// <summary>
        /// Field order matches the parameter order of write, numbers first and then strings. The
        /// binder accepts only this nested type, whose full name includes CustomData, so a record
        /// of any other type found in the block fails to deserialize.
        /// </summary>
        [Serializable]
        public class Values
        {
            /// <summary>
            /// Each double takes a fixed number of bytes in the record, so these sixty fields do
            /// not change how large a serialized record is.
            /// </summary>
            public Double Custom1;
            public Double Custom2;
            public Double Custom3;
            public Double Custom4;
            public Double Custom5;
            public Double Custom6;
            public Double Custom7;
            public Double Custom8;
            public Double Custom9;
            public Double Custom10;
            public Double Custom11;
            public Double Custom12;
            public Double Custom13;
            public Double Custom14;
            public Double Custom15;
            public Double Custom16;
            public Double Custom17;
            public Double Custom18;
            public Double Custom19;
            public Double Custom20;
            public Double Custom21;
            public Double Custom22;
            public Double Custom23;
            public Double Custom24;
            public Double Custom25;
            public Double Custom26;
            public Double Custom27;
            public Double Custom28;
            public Double Custom29;
            public Double Custom30;
            public Double Custom31;
            public Double Custom32;
            public Double Custom33;
            public Double Custom34;
            public Double Custom35;
            public Double Custom36;
            public Double Custom37;
            public Double Custom38;
            public Double Custom39;
            public Double Custom40;
            public Double Custom41;
            public Double Custom42;
            public Double Custom43;
            public Double Custom44;
            public Double Custom45;
            public Double Custom46;
            public Double Custom47;
            public Double Custom48;
            public Double Custom49;
            public Double Custom50;
            public Double Custom51;
            public Double Custom52;
            public Double Custom53;
            public Double Custom54;
            public Double Custom55;
            public Double Custom56;
            public Double Custom57;
            public Double Custom58;
            public Double Custom59;
            public Double Custom60;

            /// <summary>
            /// Each string is written with its length, so the combined length of these sixty values
            /// decides whether a record still fits in the 4096-byte block. A null field is written
            /// as null and read back as null.
            /// </summary>
            public String Name1;
            public String Name2;
            public String Name3;
            public String Name4;
            public String Name5;
            public String Name6;
            public String Name7;
            public String Name8;
            public String Name9;
            public String Name10;
            public String Name11;
            public String Name12;
            public String Name13;
            public String Name14;
            public String Name15;
            public String Name16;
            public String Name17;
            public String Name18;
            public String Name19;
            public String Name20;
            public String Name21;
            public String Name22;
            public String Name23;
            public String Name24;
            public String Name25;
            public String Name26;
            public String Name27;
            public String Name28;
            public String Name29;
            public String Name30;
            public String Name31;
            public String Name32;
            public String Name33;
            public String Name34;
            public String Name35;
            public String Name36;
            public String Name37;
            public String Name38;
            public String Name39;
            public String Name40;
            public String Name41;
            public String Name42;
            public String Name43;
            public String Name44;
            public String Name45;
            public String Name46;
            public String Name47;
            public String Name48;
            public String Name49;
            public String Name50;
            public String Name51;
            public String Name52;
            public String Name53;
            public String Name54;
            public String Name55;
            public String Name56;
            public String Name57;
            public String Name58;
            public String Name59;
            public String Name60;

          }

        /// <summary>
        /// Holds the mapping open for this process. The other methods use only the view stream
        /// created from it.
        /// </summary>
        public static MemoryMappedFile mmfData;
        /// <summary>
        /// The one record that initialize creates, write fills and read replaces. read returns this
        /// very instance, so an object a caller got from read changes when write runs later, until
        /// the next read swaps in a new object.
        /// </summary>
        public static Values data;
        /// <summary>
        /// Has a fixed length set when it is created, so writing past its end fails rather than
        /// enlarging the block.
        /// </summary>
        public static MemoryMappedViewStream mmvStreamData;
        /// <summary>
        /// Its binder is built for this class's Values type, so this formatter cannot read records
        /// of the other blocks.
        /// </summary>
        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };

        public static void openOrCreate()
        {
            // On failure mmfData and mmvStreamData stay null. read then skips the block, and write
            // updates data but fails at the Seek, so nothing is published.
            try
            {
                // Opens the block if any process already created it under this name, otherwise
                // creates it. The name differs from the other blocks, so each block has its own
                // memory even though all start at offset zero.
                mmfData = MemoryMappedFile.CreateOrOpen("CondorCustomData", 4096, MemoryMappedFileAccess.ReadWrite);
                // The view starts at offset zero and spans the block size, the same range that
                // read copies out in one call.
                mmvStreamData = mmfData.CreateViewStream(0L, 4096);
            }
            catch { }
        }

        public static void initialize()
        {
            // Resets only the local record; the shared block keeps whatever was last written to
            // it.
            initialize(false);
        }

        /// <summary>
        /// Passing true also publishes the reset record, replacing what other processes wrote.
        /// </summary>
        public static void initialize(bool writeToMM)
        {
            try
            {
                // Creates a new object rather than resetting the old one, so a reference returned
                // earlier by read keeps its old values.
                data = new Values();
                // A new object's doubles already start at zero, so these assignments leave the
                // values unchanged.
                data.Custom1 = 0;
                data.Custom2 = 0;
                data.Custom3 = 0;
                data.Custom4 = 0;
                data.Custom5 = 0;
                data.Custom6 = 0;
                data.Custom7 = 0;
                data.Custom8 = 0;
                data.Custom9 = 0;
                data.Custom10 = 0;
                data.Custom11 = 0;
                data.Custom12 = 0;
                data.Custom13 = 0;
                data.Custom14 = 0;
                data.Custom15 = 0;
                data.Custom16 = 0;
                data.Custom17 = 0;
                data.Custom18 = 0;
                data.Custom19 = 0;
                data.Custom20 = 0;
                data.Custom21 = 0;
                data.Custom22 = 0;
                data.Custom23 = 0;
                data.Custom24 = 0;
                data.Custom25 = 0;
                data.Custom26 = 0;
                data.Custom27 = 0;
                data.Custom28 = 0;
                data.Custom29 = 0;
                data.Custom30 = 0;
                data.Custom31 = 0;
                data.Custom32 = 0;
                data.Custom33 = 0;
                data.Custom34 = 0;
                data.Custom35 = 0;
                data.Custom36 = 0;
                data.Custom37 = 0;
                data.Custom38 = 0;
                data.Custom39 = 0;
                data.Custom40 = 0;
                data.Custom41 = 0;
                data.Custom42 = 0;
                data.Custom43 = 0;
                data.Custom44 = 0;
                data.Custom45 = 0;
                data.Custom46 = 0;
                data.Custom47 = 0;
                data.Custom48 = 0;
                data.Custom49 = 0;
                data.Custom50 = 0;
                data.Custom51 = 0;
                data.Custom52 = 0;
                data.Custom53 = 0;
                data.Custom54 = 0;
                data.Custom55 = 0;
                data.Custom56 = 0;
                data.Custom57 = 0;
                data.Custom58 = 0;
                data.Custom59 = 0;
                data.Custom60 = 0;
                // Strings start as null, so these lines are what give an initialized record empty
                // names rather than null ones.
                data.Name1 = "";
                data.Name2 = "";
                data.Name3 = "";
                data.Name4 = "";
                data.Name5 = "";
                data.Name6 = "";
                data.Name7 = "";
                data.Name8 = "";
                data.Name9 = "";
                data.Name10 = "";
                data.Name11 = "";
                data.Name12 = "";
                data.Name13 = "";
                data.Name14 = "";
                data.Name15 = "";
                data.Name16 = "";
                data.Name17 = "";
                data.Name18 = "";
                data.Name19 = "";
                data.Name20 = "";
                data.Name21 = "";
                data.Name22 = "";
                data.Name23 = "";
                data.Name24 = "";
                data.Name25 = "";
                data.Name26 = "";
                data.Name27 = "";
                data.Name28 = "";
                data.Name29 = "";
                data.Name30 = "";
                data.Name31 = "";
                data.Name32 = "";
                data.Name33 = "";
                data.Name34 = "";
                data.Name35 = "";
                data.Name36 = "";
                data.Name37 = "";
                data.Name38 = "";
                data.Name39 = "";
                data.Name40 = "";
                data.Name41 = "";
                data.Name42 = "";
                data.Name43 = "";
                data.Name44 = "";
                data.Name45 = "";
                data.Name46 = "";
                data.Name47 = "";
                data.Name48 = "";
                data.Name49 = "";
                data.Name50 = "";
                data.Name51 = "";
                data.Name52 = "";
                data.Name53 = "";
                data.Name54 = "";
                data.Name55 = "";
                data.Name56 = "";
                data.Name57 = "";
                data.Name58 = "";
                data.Name59 = "";
                data.Name60 = "";

                // Unlike write, this serializes straight into the view rather than into a memory
                // buffer first. If the view is null, the exception is caught after data has
                // already been reset.
                if (writeToMM)
                {
                    // Rewinds so the record starts at offset zero, where read expects it. Without
                    // this, a second call would append after the first record.
                    mmvStreamData.Seek(0L, SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch { }

        }

        /// <summary>
        /// Copies the whole block into a managed buffer and deserializes that copy, starting at
        /// offset zero, where write and initialize place the record.
        /// </summary>
        public static Values read()
        {
            //Вычитываем данные из памяти, преобразуем и передаем дальше
            if (mmvStreamData != null && mmvStreamData.CanRead)
            {
                try
                {
                    // Sized to the whole view, since a record written through the view cannot be
                    // longer than the view.
                    Byte[] readBytes = new Byte[4096];
                    // Rewinds first because write and initialize leave the shared stream position
                    // at the end of the record they wrote.
                    mmvStreamData.Seek(0L, SeekOrigin.Begin);
                    // The buffer starts zeroed, so any byte this read does not fill stays zero.
                    mmvStreamData.Read(readBytes, 0, 4096);
                    MemoryStream readStream = new MemoryStream(readBytes);
                    // When this fails, for example because nothing valid has been written to the
                    // block yet, data keeps its previous value, which is null until initialize
                    // runs.
                    data = (Values)formatter.Deserialize(readStream);

                }
                catch { }
            }
            // Returns the shared static instance itself, not a copy.
            return data;
        }

        /// <summary>
        /// Replaces every field in one call. To change a single value, a caller must pass the
        /// current values of all the others, for example taken from read.
        /// </summary>
        public static void write(
            Double Custom1,
            Double Custom2,
            Double Custom3,
            Double Custom4,
            Double Custom5,
            Double Custom6,
            Double Custom7,
            Double Custom8,
            Double Custom9,
            Double Custom10,
            Double Custom11,
            Double Custom12,
            Double Custom13,
            Double Custom14,
            Double Custom15,
            Double Custom16,
            Double Custom17,
            Double Custom18,
            Double Custom19,
            Double Custom20,
            Double Custom21,
            Double Custom22,
            Double Custom23,
            Double Custom24,
            Double Custom25,
            Double Custom26,
            Double Custom27,
            Double Custom28,
            Double Custom29,
            Double Custom30,
            Double Custom31,
            Double Custom32,
            Double Custom33,
            Double Custom34,
            Double Custom35,
            Double Custom36,
            Double Custom37,
            Double Custom38,
            Double Custom39,
            Double Custom40,
            Double Custom41,
            Double Custom42,
            Double Custom43,
            Double Custom44,
            Double Custom45,
            Double Custom46,
            Double Custom47,
            Double Custom48,
            Double Custom49,
            Double Custom50,
            Double Custom51,
            Double Custom52,
            Double Custom53,
            Double Custom54,
            Double Custom55,
            Double Custom56,
            Double Custom57,
            Double Custom58,
            Double Custom59,
            Double Custom60,
            String Name1,
            String Name2,
            String Name3,
            String Name4,
            String Name5,
            String Name6,
            String Name7,
            String Name8,
            String Name9,
            String Name10,
            String Name11,
            String Name12,
            String Name13,
            String Name14,
            String Name15,
            String Name16,
            String Name17,
            String Name18,
            String Name19,
            String Name20,
            String Name21,
            String Name22,
            String Name23,
            String Name24,
            String Name25,
            String Name26,
            String Name27,
            String Name28,
            String Name29,
            String Name30,
            String Name31,
            String Name32,
            String Name33,
            String Name34,
            String Name35,
            String Name36,
            String Name37,
            String Name38,
            String Name39,
            String Name40,
            String Name41,
            String Name42,
            String Name43,
            String Name44,
            String Name45,
            String Name46,
            String Name47,
            String Name48,
            String Name49,
            String Name50,
            String Name51,
            String Name52,
            String Name53,
            String Name54,
            String Name55,
            String Name56,
            String Name57,
            String Name58,
            String Name59,
            String Name60)
        {

            // Covers both the field copy and the publish, so the caller gets no sign of any
            // failure.
            try
            {

                // If neither initialize nor a successful read has run, data is null and this line
                // throws. The catch then skips everything below, so the block keeps its old
                // record.
                data.Custom1 = Custom1;
                data.Custom2 = Custom2;
                data.Custom3 = Custom3;
                data.Custom4 = Custom4;
                data.Custom5 = Custom5;
                data.Custom6 = Custom6;
                data.Custom7 = Custom7;
                data.Custom8 = Custom8;
                data.Custom9 = Custom9;
                data.Custom10 = Custom10;
                data.Custom11 = Custom11;
                data.Custom12 = Custom12;
                data.Custom13 = Custom13;
                data.Custom14 = Custom14;
                data.Custom15 = Custom15;
                data.Custom16 = Custom16;
                data.Custom17 = Custom17;
                data.Custom18 = Custom18;
                data.Custom19 = Custom19;
                data.Custom20 = Custom20;
                data.Custom21 = Custom21;
                data.Custom22 = Custom22;
                data.Custom23 = Custom23;
                data.Custom24 = Custom24;
                data.Custom25 = Custom25;
                data.Custom26 = Custom26;
                data.Custom27 = Custom27;
                data.Custom28 = Custom28;
                data.Custom29 = Custom29;
                data.Custom30 = Custom30;
                data.Custom31 = Custom31;
                data.Custom32 = Custom32;
                data.Custom33 = Custom33;
                data.Custom34 = Custom34;
                data.Custom35 = Custom35;
                data.Custom36 = Custom36;
                data.Custom37 = Custom37;
                data.Custom38 = Custom38;
                data.Custom39 = Custom39;
                data.Custom40 = Custom40;
                data.Custom41 = Custom41;
                data.Custom42 = Custom42;
                data.Custom43 = Custom43;
                data.Custom44 = Custom44;
                data.Custom45 = Custom45;
                data.Custom46 = Custom46;
                data.Custom47 = Custom47;
                data.Custom48 = Custom48;
                data.Custom49 = Custom49;
                data.Custom50 = Custom50;
                data.Custom51 = Custom51;
                data.Custom52 = Custom52;
                data.Custom53 = Custom53;
                data.Custom54 = Custom54;
                data.Custom55 = Custom55;
                data.Custom56 = Custom56;
                data.Custom57 = Custom57;
                data.Custom58 = Custom58;
                data.Custom59 = Custom59;
                data.Custom60 = Custom60;

                // Names are stored as passed, nulls included; only initialize turns them into
                // empty strings.
                data.Name1 = Name1;
                data.Name2 = Name2;
                data.Name3 = Name3;
                data.Name4 = Name4;
                data.Name5 = Name5;
                data.Name6 = Name6;
                data.Name7 = Name7;
                data.Name8 = Name8;
                data.Name9 = Name9;
                data.Name10 = Name10;
                data.Name11 = Name11;
                data.Name12 = Name12;
                data.Name13 = Name13;
                data.Name14 = Name14;
                data.Name15 = Name15;
                data.Name16 = Name16;
                data.Name17 = Name17;
                data.Name18 = Name18;
                data.Name19 = Name19;
                data.Name20 = Name20;
                data.Name21 = Name21;
                data.Name22 = Name22;
                data.Name23 = Name23;
                data.Name24 = Name24;
                data.Name25 = Name25;
                data.Name26 = Name26;
                data.Name27 = Name27;
                data.Name28 = Name28;
                data.Name29 = Name29;
                data.Name30 = Name30;
                data.Name31 = Name31;
                data.Name32 = Name32;
                data.Name33 = Name33;
                data.Name34 = Name34;
                data.Name35 = Name35;
                data.Name36 = Name36;
                data.Name37 = Name37;
                data.Name38 = Name38;
                data.Name39 = Name39;
                data.Name40 = Name40;
                data.Name41 = Name41;
                data.Name42 = Name42;
                data.Name43 = Name43;
                data.Name44 = Name44;
                data.Name45 = Name45;
                data.Name46 = Name46;
                data.Name47 = Name47;
                data.Name48 = Name48;
                data.Name49 = Name49;
                data.Name50 = Name50;
                data.Name51 = Name51;
                data.Name52 = Name52;
                data.Name53 = Name53;
                data.Name54 = Name54;
                data.Name55 = Name55;
                data.Name56 = Name56;
                data.Name57 = Name57;
                data.Name58 = Name58;
                data.Name59 = Name59;
                data.Name60 = Name60;

                // Rewind so the new record replaces the old one from the start; a shorter record
                // leaves stale trailing bytes that the deserializer does not reach. The record is
                // built in memory first, so one too long for the block leaves the old one whole.
                var record = new MemoryStream();
                // The formatter grows this memory buffer as needed, so the size limit of the block
                // is met only when the bytes are copied into the view below.
                formatter.Serialize(record, data);
                mmvStreamData.Seek(0L, SeekOrigin.Begin);
                // GetBuffer returns the stream's whole internal array, which can be longer than
                // the record, so passing Length copies only the bytes that were written. For
                // example, a 1500-byte record held in a larger array puts just 1500 bytes into the
                // block.
                mmvStreamData.Write(record.GetBuffer(), 0, (int)record.Length);

            }
            catch { }


        }


    }
}
