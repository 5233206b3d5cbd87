using RDMServices;
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class COREMARK_SELS
    {
        public const Int16 RecType = 13;                // Record type of coremark selection
        /// <summary>
        /// The record holds two 6-byte addresses, at 0 and 6.
        /// </summary>
        const int byteArrySize = 12;                    // Record data size (bytes) of coremark selection record
        public static List<COREMARK_SEL> coremark_sels = new List<COREMARK_SEL>();   // Collection of all coremark selection records                                                            
        public static Database db = null!;               // Database to use for reading
        // Uses d_recfrst and d_recnext to extract all the coremark selection (COREMARK.SEL) records into a collection.  Returns collection count.   
        public static int Export(Database db)
        {
            coremark_sels.Clear();      // Reset the collection
            int id = 1;

            // Any nonzero status ends the scan; with no records the list stays empty and 0 is
            // returned.
            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[byteArrySize];  // data record byte array
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                // IDs are 1-based and follow scan order.
                COREMARK_SEL coremark_sel = new COREMARK_SEL(db, byteArray, id++);

                coremark_sels.Add(coremark_sel);
            }

            return coremark_sels.Count;
        }
    }
    public class COREMARK_SEL
    {
        public DB_ADDR sel_mastercore_dba;
        public DB_ADDR sel_opercore_dba;
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database

        public COREMARK_SEL(Database db, byte[] data, int rowId)
        {
            sel_mastercore_dba = new DB_ADDR(data, 0);          // offset to start of record
            // Three times sizeof(Int16) is 6, where the second address begins.
            sel_opercore_dba = new DB_ADDR(data, sizeof(Int16) + sizeof(Int16) + sizeof(Int16)); // offset to start of record
            // This must be read while this record is current, before d_recnext.
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
        }
    }

}
