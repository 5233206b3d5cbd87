using RDMServices;
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class CORES
    {
        public const Int16 RecType = 15;                // Record type of core
        /// <summary>
        /// The record is 76 bytes: four 6-byte addresses (0 to 23), a 23-byte serial number at 24,
        /// a short at 48 and six ints from 52 to 75.
        /// </summary>
        const int byteArrySize = 76;                    // Record data size (bytes) of core row
        public static List<CORE> cores = new List<CORE>();   // Collection of all core records
                                                             // Uses d_recfrst and d_recnext to extract all the core (CORE) records into a collection.  Returns collection count.
        public static int Export(Database db)
        {
            cores.Clear();      // Reset the collection
            int id = 1;

            // The scan stops at the first nonzero status; a record type with no rows leaves cores
            // empty and returns 0.
            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[byteArrySize];  // data record byte array
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                CORE core = new CORE(db, byteArray, id++);

                cores.Add(core);
            }

            foreach (CORE core in cores)
            {
                // This refetches notes through the saved recAddr and overwrites the list the
                // constructor loaded.
                core.notes = Database.GetRecordNotes(core.recAddr, db);
            }

            return cores.Count;
        }
    }


    public class CORE
    {
        public DB_ADDR coremark_dba;
        public DB_ADDR core_disposition_dba;
        public DB_ADDR core_product_dba;
        public DB_ADDR core_tmp_dba;
        public string core_serialno = string.Empty;
        public Int16 core_serialize;
        public int core_uid;
        public int core_disposition_uid;
        public Int32 core_disposition_type;
        public DateTime core_oos_date = DateTime.MinValue;
        public Int32 core_final_disp_uid;
        public Int32 core_final_disp_type;
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database


        public string? description = string.Empty;
        public List<string>? notes = new List<string>();

        public CORE(Database db, byte[] data, int rowId)
        {
            coremark_dba = new DB_ADDR(data, 0);                  // offset to start of record
            core_disposition_dba = new DB_ADDR(data, 6);
            core_product_dba = new DB_ADDR(data, 12);
            core_tmp_dba = new DB_ADDR(data, 18);
            // The serial number covers 24 to 46; byte 47 is not read, so the short starts at 48.
            core_serialno = Database.GetStringFromByteArrayStartingFromOffset(data, 24, 23);
            core_serialize = BitConverter.ToInt16(data, 48);
            // Adding 4 to 48 skips the 2-byte short and 2 more bytes, placing the first int at 52;
            // the sixth int, at 72, ends at 76, the record size.
            core_uid = BitConverter.ToInt32(data, 48 + 4);
            core_disposition_uid = BitConverter.ToInt32(data, 48 + 4 + 4);
            core_disposition_type = BitConverter.ToInt32(data, 48 + 4 + 4 + 4);
            // The stored int is converted by FromUnixTime; DateTime.MinValue is only the value
            // before this line runs.
            core_oos_date = Database.FromUnixTime(BitConverter.ToInt32(data, 48 + 4 + 4 + 4 + 4));
            core_final_disp_uid = BitConverter.ToInt32(data, 48 + 4 + 4 + 4 + 4 + 4);
            core_final_disp_type = BitConverter.ToInt32(data, 48 + 4 + 4 + 4 + 4 + 4 + 4);
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
            // These notes are for the current record, so this must run before d_recnext.
            notes = Database.GetRecordNotes(Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle),db);
        }
    }
}
