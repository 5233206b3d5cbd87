using RDMServices;
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    /// <summary>
    /// Loads every record of type 22 into the static losts list, replacing earlier contents, and
    /// returns the count.
    /// </summary>
    public class LOSTS
    {
        public const Int16 RecType = 22;                    // Record type of lost
        public const Int16 RecSize = 6;                     // Record size (bytes) of lost 
        public static List<LOST> losts = new List<LOST>();    // Collection of all lost records


        public static int Export(Database db)      // Uses d_recfrst and d_recnext to extract all the lost (LOST.DAT) records into a collection.  Returns collection count.
        {
            losts.Clear();     // Reset the collection
            int id = 1;

            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[RecSize];  // data record byte array
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                LOST lost = new LOST(db, byteArray, id++);

                losts.Add(lost);
            }

            return losts.Count;
        }
    }
    public class LOST
    {
        public DB_ADDR description_dba;
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database

        public LOST(Database db, byte[] data, int id)
        {
            // The 6-byte record holds nothing but one address, so the DB_ADDR spans the whole
            // buffer.
            description_dba = new DB_ADDR(data, 0);          // offset to start of record
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = id;
        }
    }
}
