/*
 * Follows the same flow as HOOKS.Export for records of type 37. Each record is read into a 50-byte
 * buffer and becomes a HOOK_DELETED while it is current, then goes into the static hooks_deleted
 * list. Every row's notes are then fetched by its stored address, and the count is returned.
 */
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class HOOKS_DELETED
    {
        public const short RecType = 37;
        private const int byteArrySize = 50;

        public static List<HOOK_DELETED> hooks_deleted = new List<HOOK_DELETED>();
        public static int Export(RDMServices.Database db)
        {
            hooks_deleted.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle);
                dbStatus == 0;
                dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                HOOK_DELETED hk = new HOOK_DELETED(db, data, rowCount++);

                hooks_deleted.Add(hk);
            }

            foreach (HOOK_DELETED hk in hooks_deleted)
            {

                hk.notes = RDMServices.Database.GetRecordNotes(hk.recAddr, db);

            }

            return hooks_deleted.Count;
        }
    }

    public class HOOK_DELETED
    {
        public string hook_name_del = string.Empty;
        public string hook_description_del = string.Empty;
        public List<string> notes = new List<string>();

        public int hook_uid_del;
        /// <summary>
        /// Kept as the raw 32-bit value; it is not turned into a DateTime through FromUnixTime.
        /// </summary>
        public int hook_deleted_date;

        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public RDMServices.DB_ADDR cabinet_dba;

        /// <summary>
        /// The name and description sit at the same offsets as in HOOK. The uid is read from 42 and
        /// the date from 46, so bytes 42 to 49 are all used. GetOwnerObjectDbAddr gets 9 here,
        /// where HOOK passes 8.
        /// </summary>
        public HOOK_DELETED(RDMServices.Database db, byte[] data, int rowId)
        {
            hook_name_del = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 0, 11);
            hook_description_del = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 11, 31);
            hook_uid_del = BitConverter.ToInt32(data, 42);
            hook_deleted_date = BitConverter.ToInt32(data, 46);
            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
            cabinet_dba = RDMServices.Database.GetOwnerObjectDbAddr(9, db.DbHandle);
        }
    }
}
