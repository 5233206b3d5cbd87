/*
 * Loads coremark records of type 34 into the static coremarks list and records an owner address
 * for each one; only the first 13 bytes of each 41-byte record are decoded, as coremark_id. The
 * constructor sets keymark_id_dba from GetOwnerObjectDbAddr with 7. Export then calls
 * GetKeymarkFromCoremark for the same record, which overwrites that value only when all of its
 * calls succeed. Notes are attached afterwards from each saved address.
 */
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class COREMARKS
    {
        public const short RecType = 34;
        private const int byteArrySize = 41;

        public static List<COREMARK> coremarks = new List<COREMARK>();
        public static int Export(RDMServices.Database db)
        {
            coremarks.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle);
                dbStatus == 0;
                dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                COREMARK cm = new COREMARK(db, data, rowCount++);

                coremarks.Add(cm);

                GetKeymarkFromCoremark(cm, db.DbHandle);

            }

            foreach (COREMARK cm in coremarks)
            {

                cm.notes = RDMServices.Database.GetRecordNotes(cm.recAddr, db);

            }

            return coremarks.Count;
        }

        
        
        

        /// <summary>
        /// Works from the coremark's saved recAddr rather than the current record, and leaves
        /// keymark_id_dba unchanged if any call in the chain returns nonzero.
        /// </summary>
        public static void GetKeymarkFromCoremark(COREMARK coremark, UInt32 dbHandle)
        {
                byte[] data = new byte[6];
            // Spins with no delay until d_cslock returns something other than 5; any other status
            // lets the code continue.
            do
            {
                
            }
            while (RDMServices.Database.d_cslock(7, "r", dbHandle) == 5);

            RDMServices.Address coremarkAddr = coremark.recAddr.GetAddressStruc();


            // The address struct is copied into unmanaged memory because d_crset takes a pointer;
            // the block is freed after the chain of calls.
            IntPtr coremarkAddrPtr =
            System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(coremarkAddr));
            System.Runtime.InteropServices.Marshal.StructureToPtr(coremarkAddr,
                coremarkAddrPtr, false);

            // Each call runs only when the previous one returned 0. The 6-byte buffer filled by
            // d_crget is decoded as a DB_ADDR, matching the 6-byte addresses in the record
            // layouts.
            if (RDMServices.Database.d_crset(coremarkAddrPtr, dbHandle) == 0)
            {
                if (RDMServices.Database.d_ismember(7, dbHandle) == 0)
                {
                    if (RDMServices.Database.d_setmr(7, dbHandle) == 0)
                    {
                        if (RDMServices.Database.d_findco(7, dbHandle) == 0)
                        {
                            if (RDMServices.Database.d_crget(ref data[0], dbHandle) == 0)
                            {
                                coremark.keymark_id_dba = new RDMServices.DB_ADDR(data, 0);
                            }
                        }
                    }
                }
            }

            System.Runtime.InteropServices.Marshal.FreeHGlobal(coremarkAddrPtr);
            // Releases the lock taken above whether or not the lookup succeeded.
            RDMServices.Database.d_csfree(7, dbHandle);
        }
        
        
    }

    public class COREMARK
    {
        public string coremark_id = string.Empty;
        public List<string> notes = new List<string>();

        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public RDMServices.DB_ADDR keymark_id_dba = new RDMServices.DB_ADDR(new byte[6], 0);

        public COREMARK(RDMServices.Database db, byte[] data, int rowId)
        {
            coremark_id = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 0, 13);
             
            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;

            keymark_id_dba = RDMServices.Database.GetOwnerObjectDbAddr(7, db.DbHandle);

            notes = RDMServices.Database.GetRecordNotes(RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle), db);
        }
    }
}
