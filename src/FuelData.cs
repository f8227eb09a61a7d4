/*
 * Shares one fuel-system snapshot (flows, pressures, eight tank quantities, selectors and totals)
 * through a 2048-byte named memory area. openOrCreate maps the area, and initialize builds a
 * zeroed default in the static data field, storing it when asked. write fills that cached object
 * and serializes it from offset zero, and read decodes the area back into data. Every method
 * catches and drops its exceptions, so a failed call leaves the earlier cached snapshot or area
 * contents in place.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap
{
    public class FuelData
    {
        public static MemoryMappedFile mmfData;
        public static Values data;
        public static MemoryMappedViewStream mmvStreamData;

        /// <summary>
        /// The Binder is built from this file's own nested Values type, which differs from the
        /// other classes' Values types that share its simple name.
        /// </summary>
        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };

        public static void openOrCreate()
        {
            try
            {
                // The 2048 here, the view length and read's buffer length must stay equal.
                mmfData = MemoryMappedFile.CreateOrOpen(StringCache.Get(-1157750278), 2048, MemoryMappedFileAccess.ReadWrite);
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
                // Every field is set to zero, the same value a new object already has, so with
                // writeToMM true the area receives a zeroed snapshot.
                data = new Values();
                data.FuelFlow1 = 0.0;
                data.FuelFlow2 = 0.0;
                data.FuelFlow3 = 0.0;
                data.FuelFlow4 = 0.0;
                data.FuelPressure1 = 0.0;
                data.FuelPressure2 = 0.0;
                data.FuelPressure3 = 0.0;
                data.FuelPressure4 = 0.0;
                data.FuelQty1 = 0.0;
                data.FuelQty2 = 0.0;
                data.FuelQty3 = 0.0;
                data.FuelQty4 = 0.0;
                data.FuelQty5 = 0.0;
                data.FuelQty6 = 0.0;
                data.FuelQty7 = 0.0;
                data.FuelQty8 = 0.0;
                data.FuelCutOffSelector = 0.0;
                data.FuelTankSelector = 0;
                data.FuelTankSelectorC172 = 0;
                data.TotalFuelAvail = 0.0;
                data.TotalFuelUsed = 0.0;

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

        /// <summary>
        /// If there is no readable stream or decoding fails, returns the cached data. That is null
        /// before any initialize or successful read.
        /// </summary>
        public static Values read()
        {
            // read structure from stream ----
            if (mmvStreamData != null && mmvStreamData.CanRead)
            {
                try
                {
                    // Copies the full 2048 bytes so decoding runs on a local copy of the area
                    // rather than on the view itself.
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
        /// Argument order differs from field order. The two selector ints come before fuelcutoff,
        /// while Values declares FuelCutOffSelector first, so callers must match by position.
        /// </summary>
        public static void write(double ffl1, double ffl2, double ffl3, double ffl4, double fpress1, double fpress2, double fpress3, double fpress4,
            double fqty1, double fqty2, double fqty3, double fqty4, double fqty5, double fqty6, double fqty7, double fqty8, int fueltanksel, int fueltankselc172, double fuelcutoff, double totalfuelavail,
            double totalfuelused)
        {
            // If initialize hasn't created data, the first assignment throws into the catch and
            // the area stays unchanged.
            try
            {
                data.FuelFlow1 = ffl1;
                data.FuelFlow2 = ffl2;
                data.FuelFlow3 = ffl3;
                data.FuelFlow4 = ffl4;
                data.FuelPressure1 = fpress1;
                data.FuelPressure2 = fpress2;
                data.FuelPressure3 = fpress3;
                data.FuelPressure4 = fpress4;
                data.FuelQty1 = fqty1;
                data.FuelQty2 = fqty2;
                data.FuelQty3 = fqty3;
                data.FuelQty4 = fqty4;
                data.FuelQty5 = fqty5;
                data.FuelQty6 = fqty6;
                data.FuelQty7 = fqty7;
                data.FuelQty8 = fqty8;
                data.FuelCutOffSelector = fuelcutoff;
                data.FuelTankSelector = fueltanksel;
                data.FuelTankSelectorC172 = fueltankselc172;
                data.TotalFuelAvail = totalfuelavail;
                data.TotalFuelUsed = totalfuelused;

                // Seeking to zero makes each snapshot overwrite the last from the start. The
                // serialized object must fit in 2048 bytes, or Serialize throws into the catch.
                mmvStreamData.Seek(0, SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);
            }
            catch { }
        }

        /// <summary>
        /// Field names are stored with the serialized values, so every process sharing the area
        /// needs this same definition.
        /// </summary>
        [Serializable]
        public class Values
        {
            public double FuelFlow1;
            public double FuelFlow2;
            public double FuelFlow3;
            public double FuelFlow4;
            public double FuelPressure1;
            public double FuelPressure2;
            public double FuelPressure3;
            public double FuelPressure4;
            public double FuelQty1;
            public double FuelQty2;
            public double FuelQty3;
            public double FuelQty4;
            public double FuelQty5;
            public double FuelQty6;
            public double FuelQty7;
            public double FuelQty8;
            public double FuelCutOffSelector;
            public int FuelTankSelector;
            public int FuelTankSelectorC172;
            public double TotalFuelAvail;
            public double TotalFuelUsed;
        }
    }
}
