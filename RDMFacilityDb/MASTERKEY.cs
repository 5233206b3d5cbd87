/*
 * Loads every record of type 32 into the static list MASTERKEYS.masterkeys, each holding two
 * addresses from its 12-byte record. Notes are filled twice: once in the constructor while the
 * record is current, then again after the walk from the stored recAddr, which replaces the first
 * list.
 */
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class MASTERKEYS
    {
        public const short RecType = 32;
        private const int byteArrySize = 12;

        public static List<MASTERKEY> masterkeys = new List<MASTERKEY>();
        public static int Export(RDMServices.Database db)
        {
            masterkeys.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle);
                dbStatus == 0;
                dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                MASTERKEY km = new MASTERKEY(db, data, rowCount++);

                masterkeys.Add(km);
            }

            foreach (MASTERKEY km in masterkeys)
            {

                km.notes = RDMServices.Database.GetRecordNotes(km.recAddr, db);

            }

            return masterkeys.Count;
        }
    }

    public class MASTERKEY
    {
        public List<string> notes = new List<string>();

        public RDMServices.DB_ADDR best_system_dba;
        public RDMServices.DB_ADDR is_master_dba;
        
        public RDMServices.DB_ADDR recAddr;
        public int ID;


        /// <summary>
        /// best_system_dba takes bytes 0 to 5 and is_master_dba bytes 6 to 11, which together make
        /// up the whole record.
        /// </summary>
        public MASTERKEY(RDMServices.Database db, byte[] data, int rowId)
        {         
            best_system_dba = new RDMServices.DB_ADDR(data, 0);
            is_master_dba = new RDMServices.DB_ADDR(data, 6);

            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;

            notes = RDMServices.Database.GetRecordNotes(RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle), db);
        }
    }
}
