/*
 * Reads every type-17 record from an open RDM database into the static best_locks list, decoding
 * each 80-byte record into a BEST_LOCK. Export walks the records with d_recfrst and d_recnext and
 * builds each object while its record is still current, so the constructor can capture that
 * record's address. A second pass then attaches notes keyed by the saved address. Each call
 * empties and refills the shared list.
 */
using RDMServices;
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class BEST_LOCKS
    {
        public const Int16 RecType = 17;                        // Record type of best lock
        const int byteArrySize = 80;                      // Record data size (bytes) of best lock record
        public static List<BEST_LOCK> best_locks = new List<BEST_LOCK>(); // Collection of all best lock records
        // Uses d_recfrst and d_recnext to extract all the best lock (BEST.LOCK) records into a collection.  Returns collection count.
        public static int Export(Database db)      
        {
            best_locks.Clear();     // Reset the collection
            // Running IDs start at 1 and follow scan order, so the third record read gets ID 3.
            int id = 1;

            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[byteArrySize];  // data record byte array
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                // The object must be built before d_recnext moves on, because its constructor
                // reads the address of the current record.
                BEST_LOCK best_lock = new BEST_LOCK( db, byteArray, id++);

                best_locks.Add(best_lock);
            }


            // Notes are looked up only after the scan ends, using each object's saved recAddr, so
            // these calls run outside the d_recfrst/d_recnext loop.
            foreach (BEST_LOCK best_lock in best_locks)
            {
                best_lock.notes = Database.GetRecordNotes(best_lock.recAddr, db);
            }



            return best_locks.Count;
        }
    }
    public class BEST_LOCK
    {
        public DB_ADDR description_dba;
        public DB_ADDR lock_disposition_dba;
        public DB_ADDR lock_product_dba;
        public DB_ADDR best_lock_tmp_dba;
        public string lock_serialno = string.Empty;
        public Int16 lock_serialize;
        public int lock_uid;
        public int lock_disposition_uid;
        public int lock_disposition_type;
        public DateTime lock_oos_date = DateTime.MinValue;
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database


        public string? description = string.Empty;
        public List<string>? notes = new List<string>();

        public BEST_LOCK(Database db, byte[] data, int rowId)
        {
            description_dba = new DB_ADDR(data, 0);                  // offset to start of record
            // The four addresses sit 6 bytes apart, at offsets 0, 6 (3 × 2), 12 (6 × 2) and 18 (9
            // × 2), and end at byte 24.
            lock_disposition_dba = new DB_ADDR(data, sizeof(Int16) + sizeof(Int16) + sizeof(Int16));
            lock_product_dba = new DB_ADDR(data, (sizeof(Int16) + sizeof(Int16) + sizeof(Int16)) * 2);
            best_lock_tmp_dba = new DB_ADDR(data, sizeof(Int16) + sizeof(Int16) + sizeof(Int16) + sizeof(Int16) + sizeof(Int16) + sizeof(Int16) + sizeof(Int16) + sizeof(Int16) + sizeof(Int16));
            // Serial number text fills bytes 24–59 (36 bytes), directly after the fourth address.
            lock_serialno = Database.GetStringFromByteArrayStartingFromOffset(data, 24, 36);
            lock_serialize = BitConverter.ToInt16(data, 24 + 36);
            // lock_uid is at 64, the disposition uid at 68, the disposition type at 72 and the
            // lock_oos_date value at 76, which ends exactly at the 80-byte record size.
            lock_uid = BitConverter.ToInt32(data, 24 + 36 + 4);
            lock_disposition_uid = BitConverter.ToInt32(data, 24 + 36 + 4 + 4);
            lock_disposition_type = BitConverter.ToInt32(data, 24 + 36 + 4 + 4 + 4);
            lock_oos_date = Database.FromUnixTime(BitConverter.ToInt32(data, 24 + 36 + 4 + 4 + 4 + 4));
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
        }

    }

}
