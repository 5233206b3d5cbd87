/*
 * Loads every record of type 33 into KEYMARKS.keymarks and, for each one, tries to find the master
 * key record it belongs to, storing that address in masterkey_dba. Export builds each KEYMARK
 * while its record is current and calls GetSystemFromKeymark straight away, before d_recnext moves
 * on. A last pass refreshes every row's notes from its stored address. GetSystemFromKeymark takes
 * read locks on record types and follows key lookups and set owners through the handle's
 * current-record position, which it moves as it goes.
 */
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class KEYMARKS
    {
        public const short RecType = 33;
        private const int byteArrySize = 41;

        public static List<KEYMARK> keymarks = new List<KEYMARK>();
        public static int Export(RDMServices.Database db)
        {
            keymarks.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle);
                dbStatus == 0;
                dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                // Unlike the other exports, a failed read is not skipped. It throws with the
                // status code, which ends the export midway while the rows read so far stay in
                // keymarks.
                short status = RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                if (status == 0)
                {
                    KEYMARK km = new KEYMARK(db, data, rowCount++);

                    keymarks.Add(km);

                    GetSystemFromKeymark(db.DbHandle, km);

                }
                else
                {
                    throw new Exception("Read error in KEYMARKS.Export( ).  Error code = " + status.ToString());
                }
            }

            foreach (KEYMARK km in keymarks)
            {

                km.notes = RDMServices.Database.GetRecordNotes(km.recAddr, db);

            }

            return keymarks.Count;
        }

        
        /// <summary>
        /// Reports nothing. On the first unexpected nonzero status it goes no further, and
        /// keymark.masterkey_dba keeps its initial value. The tests expect a master key to get its
        /// owner through set 6 and a change key its owner through set 5. A keymark in no system and
        /// a level 0 keymark both come out empty.
        /// </summary>
        public static void GetSystemFromKeymark(UInt32 dbHandle, KEYMARK keymark)
        {
            byte[] data = new byte[6];
            short dbStatus;

            do
            {
                // Retried immediately, with no wait or limit, for as long as the call returns 5.
                // Any other nonzero status skips the whole lookup, though the two frees at the end
                // still run.
                dbStatus = RDMServices.Database.d_rtlock(MASTERKEYS.RecType, "r", dbHandle);
            }
            while (dbStatus == 5);

            if (dbStatus == 0)
            {
                RDMServices.Address keymarkAddr = keymark.recAddr.GetAddressStruc();

                // Looks up key 2129921 using the keymark's own address as the value. A result of 0
                // leads to the level and set checks, and 2 leads to the branch marked in House.
                // Any other status ends the search.
                if ((dbStatus = RDMServices.Database.d_keyfind(2129921, ref keymarkAddr, dbHandle)) == 0)
                {
                    byte[] currData = new byte[6];
                    if ((dbStatus = RDMServices.Database.d_crget(ref currData[0], dbHandle)) == 0)
                    {
                        // This branch locks and reads CONTROL_KEYS but never assigns
                        // masterkey_dba, so a level 0 keymark keeps its initial value.
                        if (keymark.level_ix == 0) // starter kit; 
                        {


                            do
                            {
                                dbStatus = RDMServices.Database.d_rtlock(CONTROL_KEYS.RecType, "r", dbHandle);
                            }
                            while (dbStatus == 5);


                            // synthetic gmk
                            if ((dbStatus = RDMServices.Database.d_keyfind(0xC8000, ref keymarkAddr, dbHandle)) == 0) //819200
                            {


                                dbStatus = RDMServices.Database.d_crread(0xC0001, ref data[0], dbHandle); //786433
                            }
                            else if (dbStatus == 2)
                            {
                                dbStatus = 0;
                            }
                            RDMServices.Database.d_rtfree(CONTROL_KEYS.RecType, dbHandle);

                        }
                        else if ((dbStatus = RDMServices.Database.d_ismember(6, dbHandle)) == 0)
                        {
                            if ((dbStatus = RDMServices.Database.d_setmr(6, dbHandle)) == 0)
                            {
                                if ((dbStatus = RDMServices.Database.d_findco(6, dbHandle)) == 0)
                                {
                                    // Reads the owner's field 2097154 into data, and its first six
                                    // bytes are taken as an address. That address is then looked
                                    // up again by key 2129921, and the address of the record found
                                    // becomes masterkey_dba.
                                    dbStatus = RDMServices.Database.d_crread(2097154, ref data[0], dbHandle); //OWN
                                    
                                    keymarkAddr = new RDMServices.DB_ADDR(data, 0).GetAddressStruc();
                                    if ((dbStatus = RDMServices.Database.d_keyfind(2129921, ref keymarkAddr, dbHandle)) == 0) //MKSYS
                                    {
                                        data = new byte[6];
                                        if ((dbStatus = RDMServices.Database.d_crget(ref data[0], dbHandle)) == 0)
                                        {
                                            //Found the system address for the keymark
                                            keymark.masterkey_dba = new RDMServices.DB_ADDR(data, 0);



                                        }
                                    }
                                }
                            }

                        }
                        else if (dbStatus == 1)
                        {
                            data = new byte[6];
                            dbStatus = 0; // belongs to no system
                        }
                    }
                }
                else if (dbStatus == 2)
                {
                    dbStatus = 0;   //in House
                    data = new byte[6];

                    RDMServices.Address keymarkAddrStruct = keymark.recAddr.GetAddressStruc();

                    // d_crset takes a pointer, so the address struct is copied into unmanaged
                    // memory, handed over, and freed as soon as the call returns.
                    IntPtr keymarkAddrPtr =
                    System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(keymarkAddrStruct));
                    System.Runtime.InteropServices.Marshal.StructureToPtr(keymarkAddrStruct,
                        keymarkAddrPtr, false);

                    dbStatus = RDMServices.Database.d_crset(keymarkAddrPtr, dbHandle);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(keymarkAddrPtr);

                    // On this path set 5 is used, and the owner that d_findco makes current is
                    // itself the answer. Its address goes straight into masterkey_dba with no
                    // second key lookup. A keymark that is not a member of set 5 leaves the field
                    // unchanged.
                    if ((dbStatus = RDMServices.Database.d_ismember(5, dbHandle)) == 0)
                    {
                        if ((dbStatus = RDMServices.Database.d_setmr(5, dbHandle)) == 0)
                        {
                            if ((dbStatus = RDMServices.Database.d_findco(5, dbHandle)) == 0)
                            {
                                if ((dbStatus = RDMServices.Database.d_crget(ref data[0], dbHandle)) == 0)
                                {
                                    //Found the system address for the keymark
                                    keymark.masterkey_dba = new RDMServices.DB_ADDR(data, 0);
                                }
                            }
                        }
                    }
                    else
                    {
                        dbStatus = 0;
                    }
                }
            }

            // Both frees run on every path, whether or not the MASTERKEYS lock was granted.
            RDMServices.Database.d_rtfree(MASTERKEYS.RecType, dbHandle);
            
            RDMServices.Database.d_rtfree(RecType, dbHandle);

        }

    }

    public class KEYMARK
    {
        public string keymark_id = string.Empty;
        public string keycut = string.Empty;
        public List<string> notes = new List<string>();

        public RDMServices.DB_ADDR keymark_tmp_dba;
        public RDMServices.DB_ADDR keymark_status_dba;
        public RDMServices.DB_ADDR keymark_system_dba;
        public RDMServices.DB_ADDR masterkey_dba = new RDMServices.DB_ADDR(new byte[6], 0);

        public short level_ix;
        
        public RDMServices.DB_ADDR recAddr;
        public int ID;


        /// <summary>
        /// Offsets in the 41-byte buffer: addresses at 0, 6 and 12, keymark_id up to 13 bytes from
        /// 18, and keycut up to 8 bytes from 31. Byte 39 is not read, and level_ix comes from the
        /// single byte at 40, so it ranges from 0 to 255.
        /// </summary>
        public KEYMARK(RDMServices.Database db, byte[] data, int rowId)
        {
            keymark_tmp_dba = new RDMServices.DB_ADDR(data, 0);
            keymark_status_dba = new RDMServices.DB_ADDR(data, 6);
            keymark_system_dba = new RDMServices.DB_ADDR(data, 12);
            keymark_id = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 18, 13);
            keycut = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 31, 8);
            level_ix = data[40];

            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;

            
            notes = RDMServices.Database.GetRecordNotes(RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle), db);
        }
    }
}
