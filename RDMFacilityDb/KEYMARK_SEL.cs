using RDMServices;
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    /// <summary>
    /// Loads every record of type 10 into the static keymark_sels list, replacing earlier contents,
    /// and returns the count.
    /// </summary>
    public class KEYMARK_SELS
    {
         public const Int16 RecType = 10;                // Record type of keymark selection
    const int byteArrySize = 12;                    // Record data size (bytes) of keymark selection record

    
    public static List<KEYMARK_SEL> keymark_sels = new List<KEYMARK_SEL>();   // Collection of all key mark selection records
                                                                              // Uses d_recfrst and d_recnext to extract all the keymark selection (KEYMARK.SEL) records into a collection.  Returns collection count.              
        public static int Export(Database db)
        {
            keymark_sels.Clear();       // Reset the collection
            // IDs start at 1 and follow scan order.
            int id = 1;

            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[byteArrySize];  // data record byte array
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                KEYMARK_SEL keymark_sel = new KEYMARK_SEL(db, byteArray, id++);

    
                keymark_sels.Add(keymark_sel);
            }


            return keymark_sels.Count;
        }
    }
    public class KEYMARK_SEL
    {
        public DB_ADDR sel_masterkey_dba;
        public DB_ADDR sel_operkey_dba;
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database

        public KEYMARK_SEL(Database db, byte[] data, int rowId)
        {
            sel_masterkey_dba = new DB_ADDR(data, 0);          // offset to start of record
            // 3 × sizeof(Int16) = 6, which is the width of one DB_ADDR. The operator key address
            // therefore follows the master key address and ends at byte 12, the full record size.
            sel_operkey_dba = new DB_ADDR(data, sizeof(Int16) + sizeof(Int16) + sizeof(Int16)); // offset to start of record
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
        }
    }

}
