using RDMServices;
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class BEST_SYSTEMS
    {
        public const Int16 RecType = 9;                        // Record type of best system
        /// <summary>
        /// The record is 50 bytes: three 6-byte addresses (0 to 17), a 16-byte name at 18, shorts
        /// at 34, 36 and 38, and a 10-byte keystamp at 40 to 49.
        /// </summary>
        const int byteArrySize = 50;                      // Record data size (bytes) of best system record
        public static List<BEST_SYSTEM> best_systems = new List<BEST_SYSTEM>(); // Collection of all best system records
        // Uses d_recfrst and d_recnext to extract all the best system (BEST.SYSTEM) records into a collection.  Returns collection count.
        public static int Export(Database db)      
        {
            best_systems.Clear();       // Reset the collection
            int id = 1;

            // Any nonzero status, including the end of the records, stops the scan; with no
            // records the method returns 0.
            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[byteArrySize];  // data record byte array
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                BEST_SYSTEM best_system = new BEST_SYSTEM(db, byteArray, id++);

                best_systems.Add(best_system);
            }

            foreach (BEST_SYSTEM best_system in best_systems)
            {
                // This replaces the notes the constructor fetched, using the saved address instead
                // of the current record.
                best_system.notes = Database.GetRecordNotes(best_system.recAddr, db);
            }

            return best_systems.Count;
        }
    }
    public class BEST_SYSTEM
    {
        public DB_ADDR keyway_dba;
        public DB_ADDR gm_masterkey_dba;
        public DB_ADDR best_system_tmp_dba;
        public Int16 system_type_ix;
        public Int16 pin_size_ix;
        public Int16 mark_ix;
        public string? system_name = string.Empty;
        public string keystamp = string.Empty;
        public string? keyway = string.Empty;
        public string? gm_masterkey = string.Empty;
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database

        public List<string>? notes = new List<string>();

        public BEST_SYSTEM(Database db, byte[] data, int rowId)
        {
            keyway_dba = new DB_ADDR(data, 0);                  // offset to start of record
            gm_masterkey_dba = new DB_ADDR(data, 6);
            best_system_tmp_dba = new DB_ADDR(data, 12);
            system_name = Database.GetStringFromByteArrayStartingFromOffset(data, 18, 16);
            system_type_ix = BitConverter.ToInt16(data, 34);
            pin_size_ix = BitConverter.ToInt16(data, 36);
            mark_ix = BitConverter.ToInt16(data, 38);
            keystamp = Database.GetStringFromByteArrayStartingFromOffset(data, 40, 10);
            // The address and the notes both come from the current record, so the constructor must
            // run before d_recnext.
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            notes = Database.GetRecordNotes(Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle), db);
            // This is the 1-based position in scan order that Export passes in.
            ID = rowId;
        }
    }
}
