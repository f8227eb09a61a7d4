/*
 * Stores the selected page number of up to ten numbered panels in a 1024-byte named shared-memory
 * block, so several processes can read and change the selection. setCurrentEFISPage reads the
 * whole record, changes one slot and writes it all back. getCurrentEFISPage reads the record and
 * picks one slot. openOrCreate must run before either, and initialize(true) publishes a record
 * with every slot at page 1.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MemoryMap
{
    public class EFISPageData
    {
        [Serializable]   
        public class Values
        {
            public int currentPageEFIS1;
            public int currentPageEFIS2;
            public int currentPageEFIS3;
            public int currentPageEFIS4;
            public int currentPageEFIS5;
            public int currentPageEFIS6;
            public int currentPageEFIS7;
            public int currentPageEFIS8;
            public int currentPageEFIS9;
            public int currentPageEFIS10;

            
        }

        public static MemoryMappedFile mmfData;
        /// <summary>
        /// Refreshed from the block at the start of every get and set, so its slots follow the
        /// block rather than this process's last change.
        /// </summary>
        public static Values data;
        public static MemoryMappedViewStream mmvStreamData;
        public static BinaryFormatter formatter = new BinaryFormatter { Binder = new ValuesBinder(typeof(Values)) };

        public static void openOrCreate()
        {
            try
            {
                mmfData = MemoryMappedFile.CreateOrOpen("EFISCurrentPageSelectStatus", 1024, MemoryMappedFileAccess.ReadWrite);
                mmvStreamData = mmfData.CreateViewStream(0L, 1024);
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
                // Every panel starts on page 1, not 0.
                data.currentPageEFIS1 = 1;
                data.currentPageEFIS2 = 1;
                data.currentPageEFIS3 = 1;
                data.currentPageEFIS4 = 1;
                data.currentPageEFIS5 = 1;
                data.currentPageEFIS6 = 1;
                data.currentPageEFIS7 = 1;
                data.currentPageEFIS8 = 1;
                data.currentPageEFIS9 = 1;
                data.currentPageEFIS10 = 1;
                if (writeToMM)
                {
                    mmvStreamData.Seek(0L, SeekOrigin.Begin);
                    formatter.Serialize(mmvStreamData, data);
                }
            }
            catch { }

        }

        /// <summary>
        /// Private, so outside code reads the block only through the page getter and setter. Both
        /// call it inside their own try, so a failure here is swallowed there.
        /// </summary>
        private static Values read()
        {
            //Вычитываем данные из памяти, преобразуем и передаем дальше
            if (mmvStreamData.CanRead)
            {
                try
                {
                    Byte[] readBytes = new Byte[1024];
                    mmvStreamData.Seek(0L, SeekOrigin.Begin);
                    mmvStreamData.Read(readBytes, 0, 1024);
                    data = (Values)formatter.Deserialize(new MemoryStream(readBytes));

                }
                catch { }
            }
            return data;
        }

        public static void setCurrentEFISPage(int EFISNo, int PageNo)
        {

            try
            {
                // Reading first keeps slots that other processes changed since this one last
                // looked. Without it, the write below would put back this process's older values.
                read();

                // Only EFISNo 1 through 10 changes a slot; any other number still rewrites the
                // record just read, unchanged. For example, setCurrentEFISPage(3, 2) stores 2 in
                // the third slot.
                if (EFISNo == 1) data.currentPageEFIS1 = PageNo;
                if (EFISNo == 2) data.currentPageEFIS2 = PageNo;
                if (EFISNo == 3) data.currentPageEFIS3 = PageNo;
                if (EFISNo == 4) data.currentPageEFIS4 = PageNo;
                if (EFISNo == 5) data.currentPageEFIS5 = PageNo;
                if (EFISNo == 6) data.currentPageEFIS6 = PageNo;
                if (EFISNo == 7) data.currentPageEFIS7 = PageNo;
                if (EFISNo == 8) data.currentPageEFIS8 = PageNo;
                if (EFISNo == 9) data.currentPageEFIS9 = PageNo;
                if (EFISNo == 10) data.currentPageEFIS10 = PageNo;

                mmvStreamData.Seek(0L, SeekOrigin.Begin);
                formatter.Serialize(mmvStreamData, data);

            }
            catch { }

        }

        public static int getCurrentEFISPage(int EFISNo)
        {
            // Stays 0 for a panel number outside 1 through 10, or when data is null because no
            // record could be read.
            int result = 0;
            try
            {
                read();

                if (EFISNo == 1) result = data.currentPageEFIS1;
                if (EFISNo == 2) result = data.currentPageEFIS2;
                if (EFISNo == 3) result = data.currentPageEFIS3;
                if (EFISNo == 4) result = data.currentPageEFIS4;
                if (EFISNo == 5) result = data.currentPageEFIS5;
                if (EFISNo == 6) result = data.currentPageEFIS6;
                if (EFISNo == 7) result = data.currentPageEFIS7;
                if (EFISNo == 8) result = data.currentPageEFIS8;
                if (EFISNo == 9) result = data.currentPageEFIS9;
                if (EFISNo == 10) result = data.currentPageEFIS10;

            }
            catch { }
            return result;

        }


    }
}
