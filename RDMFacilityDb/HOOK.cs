/*
 * Loads every record of type 36 into the static list HOOKS.hooks, clearing it first, and returns
 * the count. A second pass then attaches to each hook the notes found from its stored record
 * address.
 */
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class HOOKS
    {
        public const short RecType = 36;
        private const int byteArrySize = 50;

        public static List<HOOK> hooks = new List<HOOK>();
        public static int Export(RDMServices.Database db)
        {
            hooks.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle);
                dbStatus == 0;
                dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                HOOK hk = new HOOK(db, data, rowCount++);

                hooks.Add(hk);
            }

            foreach(HOOK hk in hooks)
            {
                
                hk.notes = RDMServices.Database.GetRecordNotes(hk.recAddr, db);
                
            }
            
            return hooks.Count;
        }
    }

    public class HOOK
    {
        public string hook_name = string.Empty;
        public string hook_description = string.Empty;
        public List<string> notes = new List<string>();

        public int hook_uid;

        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public RDMServices.DB_ADDR cabinet_dba;
        public string cabinet = string.Empty;

        /// <summary>
        /// The name takes bytes 0 to 10 and the description bytes 11 to 41, each cut at a zero
        /// byte, and the uid is the 32-bit value at 44. recAddr and cabinet_dba come from the
        /// handle's current record, so this constructor has to run right after that record's
        /// d_recread.
        /// </summary>
        public HOOK(RDMServices.Database db, byte[] data, int rowId)
        {
            hook_name = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 0, 11);
            hook_description = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 11, 31);
            hook_uid = BitConverter.ToInt32(data, 44);
            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
            cabinet_dba = RDMServices.Database.GetOwnerObjectDbAddr(8, db.DbHandle);
        }
    }
}
