/*
 * Loads every record of type 38 into the static list KEYMARK_STATUSES.keymark_statuses, clearing
 * it first, and returns how many it read. Any nonzero status from d_recfrst or d_recnext ends the
 * walk.
 */
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class KEYMARK_STATUSES
    {
        public const short RecType = 38;
        private const int byteArrySize = 26;

        

        public static List<KEYMARK_STATUS> keymark_statuses = new List<KEYMARK_STATUS>();
        public static int Export(RDMServices.Database db)
        {
            keymark_statuses.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle); dbStatus == 0; dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                KEYMARK_STATUS keymark_status = new KEYMARK_STATUS(db, data, rowCount++);

                keymark_statuses.Add(keymark_status);
            }

            return keymark_statuses.Count;
        }
    }

    public class KEYMARK_STATUS
    {
        public string keymark_status_name = string.Empty;

        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public KEYMARK_STATUS(RDMServices.Database db, byte[] data, int rowId)
        {
            // The name fills the whole 26-byte record. A name of exactly 26 bytes has no zero
            // after it, so the width cuts it off instead.
            keymark_status_name = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 0, 26);

            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
        }
    }
}
