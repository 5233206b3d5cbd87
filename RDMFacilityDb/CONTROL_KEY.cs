using RDMServices;
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class CONTROL_KEYS
    {
        public const Int16 RecType = 12;                // Record type of control key
        /// <summary>
        /// The record holds two 6-byte addresses, at 0 and 6.
        /// </summary>
        const int byteArrySize = 12;                    // Record data size (bytes) of control key record
        public static List<CONTROL_KEY> control_keys = new List<CONTROL_KEY>();   // Collection of all control key records
                                                                                  // Uses d_recfrst and d_recnext to extract all the control key (CONTROL.KEY) records into a collection.  Returns collection count.   
        public static int Export(Database db)
        {
            control_keys.Clear();       // Reset the collection
            int id = 1;

            // Any nonzero status ends the scan; no notes are loaded for this record type.
            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[byteArrySize];  // data record byte array
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                // IDs start at 1 and follow scan order.
                CONTROL_KEY control_key = new CONTROL_KEY(db, byteArray, id++);

                control_keys.Add(control_key);
            }

            return control_keys.Count;
        }
    }
    public class CONTROL_KEY
    {
        public DB_ADDR control_keymark_dba;
        public DB_ADDR series_keymark_dba;
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database

        public CONTROL_KEY(Database db, byte[] data, int rowId)
        {
            control_keymark_dba = new DB_ADDR(data, 0);          // offset to start of record
            // Three Int16 sizes give 6, where the second address begins.
            series_keymark_dba = new DB_ADDR(data, sizeof(Int16) + sizeof(Int16) + sizeof(Int16)); // offset to start of record
            // This is read before d_recnext moves the scan, so it belongs to the record just read.
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
        }
    }

}
