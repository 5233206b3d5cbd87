using RDMServices;
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class DESTROYEDS
    {
        public const Int16 RecType = 24;                    // Record type of destroyed
        /// <summary>
        /// A single 6-byte address makes up the whole record.
        /// </summary>
        public const Int16 RecSize = 6;                     // Record size (bytes) of destroyed 
        public static List<DESTROYED> destroyeds = new List<DESTROYED>();    // Collection of all destroyed records


        public static int Export(Database db)      // Uses d_recfrst and d_recnext to extract all the destroyed (DESTROYED.DAT) records into a collection.  Returns collection count.
        {
            destroyeds.Clear();     // Reset the collection
            int id = 1;

            // The scan stops on the first nonzero status, so a record type with no rows returns 0.
            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[RecSize];  // data record byte array
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                DESTROYED destroyed = new DESTROYED(db, byteArray, id++);

                destroyeds.Add(destroyed);
            }

            return destroyeds.Count;
        }
    }
    public class DESTROYED
    {
        public DB_ADDR description_dba;
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database
       
        public DESTROYED(Database db, byte[] data, int id)
        {
            description_dba = new DB_ADDR(data, 0);          // offset to start of record
            // This is the address of the current record and is valid only until the scan advances.
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            // This is the 1-based running number from Export, not a value stored in the database.
            ID = id;
        }
    }
}
