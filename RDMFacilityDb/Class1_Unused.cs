using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class BEST_KEYS
    {
        public const short RecType = 11;
        private const int byteArrySize = 80;
        public static List<BEST_KEY> best_keys = new List<BEST_KEY>();
        public static int Export(RDMServices.Database db)
        {
            best_keys.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle); dbStatus == 0; dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                BEST_KEY best_key = new BEST_KEY(db, data, rowCount++);

                best_keys.Add(best_key);
            }

            foreach (BEST_KEY best_key in best_keys)
            {
                best_key.notes = RDMServices.Database.GetRecordNotes(best_key.recAddr, db);
            }
            
            return best_keys.Count;
        }
    }

    public class BEST_KEY
    {
        public string key_serialno = string.Empty;
        public DateTime key_oos_date = DateTime.MinValue;
        public string key_disposition = string.Empty;
        public string key_product = string.Empty;
        public string description = string.Empty;
        public string gm_masterkey = string.Empty;
        public List<string> notes = new List<string>();

        public RDMServices.DB_ADDR keymark_dba;
        public RDMServices.DB_ADDR key_disposition_dba;
        public RDMServices.DB_ADDR key_product_dba;
        public RDMServices.DB_ADDR description_dba;
        public RDMServices.DB_ADDR best_key_tmp_dba;
        public short key_serialize;
        public int key_uid;
        public int key_disposition_uid;
        public int key_disposition_type;
        public int key_final_disp_uid;
        public int key_final_disp_type;

        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public BEST_KEY(RDMServices.Database db, byte[] data, int rowId)
        {
            keymark_dba = new RDMServices.DB_ADDR(data, 0);
            key_disposition_dba = new RDMServices.DB_ADDR(data, 6);
            key_product_dba = new RDMServices.DB_ADDR(data, 12);
            description_dba = new RDMServices.DB_ADDR(data, 18);
            best_key_tmp_dba = new RDMServices.DB_ADDR(data, 24);
            key_serialno = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 30, 23);
            key_serialize = BitConverter.ToInt16(data, 54);
            key_uid = BitConverter.ToInt32(data, 56);
            key_disposition_uid = BitConverter.ToInt32(data, 60);
            key_disposition_type = BitConverter.ToInt32(data, 64);
            key_oos_date = RDMServices.Database.FromUnixTime(BitConverter.ToInt32(data, 68));
            key_final_disp_uid = BitConverter.ToInt32(data, 72);
            key_final_disp_type = BitConverter.ToInt32(data, 76);

            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;

            notes = RDMServices.Database.GetRecordNotes(RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle), db);
        }
    }


    public class ACTIVITY_LOGS
    {
        public const short RecType = 41;
        private const int byteArrySize = 28;

        public class ACTIVITY_LOG
        {
            public string activity_user = string.Empty;
            public string activity_log_data = string.Empty;

            public int activity_uid;
            public int activity_datetime;
            public UInt32 activity_data;

            public RDMServices.DB_ADDR recAddr;
            public int ID;

            public ACTIVITY_LOG(RDMServices.Database db, byte[] data, int rowId)
            {
                activity_uid = BitConverter.ToInt32(data, 0);
                activity_datetime = BitConverter.ToInt32(data, 4);
                activity_user = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 8, 16);
                activity_data = BitConverter.ToUInt32(data, 24);

                recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
                ID = rowId;
            }
        }

        public static List<ACTIVITY_LOG> log_recs = new List<ACTIVITY_LOG>();
        public static int Export(RDMServices.Database db)
        {
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle); dbStatus == 0; dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                ACTIVITY_LOG log_rec = new ACTIVITY_LOG(db, data, rowCount++);

                log_recs.Add(log_rec);
            }

            foreach (ACTIVITY_LOG log_rec in log_recs)
            {

                _ = log_rec.activity_data;

            }

            return log_recs.Count;
        }

    }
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

            foreach (KEYMARK_STATUS keymark_status in keymark_statuses)
            {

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
            keymark_status_name = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 0, 26);

            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
        }
    }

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
        public int hook_deleted_date;

        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public RDMServices.DB_ADDR cabinet_dba;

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

        
        
        

        public static void GetKeymarkFromCoremark(COREMARK coremark, UInt32 dbHandle)
        {
                byte[] data = new byte[6];
            do
            {
                
            }
            while (RDMServices.Database.d_cslock(7, "r", dbHandle) == 5);

            RDMServices.Address coremarkAddr = coremark.recAddr.GetAddressStruc();


            IntPtr coremarkAddrPtr =
            System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(coremarkAddr));
            System.Runtime.InteropServices.Marshal.StructureToPtr(coremarkAddr,
                coremarkAddrPtr, false);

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


    public class CABINETS
    {
        public const short RecType = 35;
        private const int byteArrySize = 27;

        public static List<CABINET> cabinets = new List<CABINET>();
        public static int Export(RDMServices.Database db)
        {
            cabinets.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle);
                dbStatus == 0;
                dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                CABINET cb = new CABINET(db, data, rowCount++);

                cabinets.Add(cb);
            }

            foreach (CABINET cb in cabinets)
            {

                cb.notes = RDMServices.Database.GetRecordNotes(cb.recAddr, db);

            }

            return cabinets.Count;
        }
    }

    public class CABINET
    {
        public string cabinet_name = string.Empty;
        public List<string> notes = new List<string>();

        public RDMServices.DB_ADDR description_dba;
        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public CABINET(RDMServices.Database db, byte[] data, int rowId)
        {
            description_dba = new RDMServices.DB_ADDR(data, 0);
            cabinet_name = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 6, 21);
            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
        }
    }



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

        
        public static void GetSystemFromKeymark(UInt32 dbHandle, KEYMARK keymark)
        {
            byte[] data = new byte[6];
            short dbStatus;

            do
            {
                dbStatus = RDMServices.Database.d_rtlock(32, "r", dbHandle);
            }
            while (dbStatus == 5);

            if (dbStatus == 0)
            {
                RDMServices.Address keymarkAddr = keymark.recAddr.GetAddressStruc();

                if ((dbStatus = RDMServices.Database.d_keyfind(2129921, ref keymarkAddr, dbHandle)) == 0)
                {
                    byte[] currData = new byte[6];
                    if ((dbStatus = RDMServices.Database.d_crget(ref currData[0], dbHandle)) == 0)
                    {
                        if (keymark.level_ix == 0) // starter kit; 
                        {


                            do
                            {
                                dbStatus = RDMServices.Database.d_rtlock(12, "r", dbHandle);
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
                            RDMServices.Database.d_rtfree(12, dbHandle);

                        }
                        else if ((dbStatus = RDMServices.Database.d_ismember(6, dbHandle)) == 0)
                        {
                            if ((dbStatus = RDMServices.Database.d_setmr(6, dbHandle)) == 0)
                            {
                                if ((dbStatus = RDMServices.Database.d_findco(6, dbHandle)) == 0)
                                {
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

                    IntPtr keymarkAddrPtr =
                    System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(keymarkAddrStruct));
                    System.Runtime.InteropServices.Marshal.StructureToPtr(keymarkAddrStruct,
                        keymarkAddrPtr, false);

                    dbStatus = RDMServices.Database.d_crset(keymarkAddrPtr, dbHandle);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(keymarkAddrPtr);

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

            RDMServices.Database.d_rtfree(32, dbHandle);
            
            RDMServices.Database.d_rtfree(33, dbHandle);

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

    public class MASTERKEYS
    {
        public const short RecType = 32;
        private const int byteArrySize = 12;

        public static List<MASTERKEY> masterkeys = new List<MASTERKEY>();
        public static int Export(RDMServices.Database db)
        {
            masterkeys.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle);
                dbStatus == 0;
                dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                MASTERKEY km = new MASTERKEY(db, data, rowCount++);

                masterkeys.Add(km);
            }

            foreach (MASTERKEY km in masterkeys)
            {

                km.notes = RDMServices.Database.GetRecordNotes(km.recAddr, db);

            }

            return masterkeys.Count;
        }
    }

    public class MASTERKEY
    {
        public List<string> notes = new List<string>();

        public RDMServices.DB_ADDR best_system_dba;
        public RDMServices.DB_ADDR is_master_dba;
        
        public RDMServices.DB_ADDR recAddr;
        public int ID;


        public MASTERKEY(RDMServices.Database db, byte[] data, int rowId)
        {         
            best_system_dba = new RDMServices.DB_ADDR(data, 0);
            is_master_dba = new RDMServices.DB_ADDR(data, 6);

            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;

            notes = RDMServices.Database.GetRecordNotes(RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle), db);
        }
    }


    public class DOORS_DELETED
    {
        public const short RecType = 31;
        private const int byteArrySize = 68;

        public static List<DOOR_DELETED> doors = new List<DOOR_DELETED>();
        public static int Export(RDMServices.Database db)
        {
            doors.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle);
                dbStatus == 0;
                dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                DOOR_DELETED dr = new DOOR_DELETED(db, data, rowCount++);

                doors.Add(dr);
            }

            foreach (DOOR_DELETED dr in doors)
            {

            }

            return doors.Count;
        }
    }

    public class DOOR_DELETED
    {
        public string door_number_del = string.Empty;
        public string area_del = string.Empty;
        public DateTime door_deleted_date = DateTime.MinValue;
        public string description = string.Empty;

        public RDMServices.DB_ADDR description_dba_del;
        public RDMServices.DB_ADDR door_type_dba_del;
        public int door_uid_del;


        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public RDMServices.DB_ADDR building_dba;

        public DOOR_DELETED(RDMServices.Database db, byte[] data, int rowId)
        {
            description_dba_del = new RDMServices.DB_ADDR(data, 0);
            door_type_dba_del = new RDMServices.DB_ADDR(data, 6);
            door_number_del = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 12, 26);
            area_del = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 38, 21);
            door_uid_del = BitConverter.ToInt32(data, 60);
            door_deleted_date = RDMServices.Database.FromUnixTime(BitConverter.ToInt32(data, 64));
            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;

            building_dba = RDMServices.Database.GetOwnerObjectDbAddr(1, db.DbHandle);
        }
    }


    public class EMPLOYEES_DELETED
    {
        public const short RecType = 30;
        private const int byteArrySize = 92;

        public static List<EMPLOYEE_DELETED> employees = new List<EMPLOYEE_DELETED>();
        public static int Export(RDMServices.Database db)
        {
            employees.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle);
                dbStatus == 0;
                dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                EMPLOYEE_DELETED emp = new EMPLOYEE_DELETED(db, data, rowCount++);

                employees.Add(emp);
            }

            foreach (EMPLOYEE_DELETED emp in employees)
            {

                emp.description = FACILITY_DESCRIPTIONS.GetFacilityDescriptionByAddress(db, emp.description_dba_del);

            }

            return employees.Count;
        }
    }

    public class EMPLOYEE_DELETED
    {
        

        public string last_name_del = string.Empty;
        public string first_name_del = string.Empty;
        public string middle_init_del = string.Empty;
        public string employee_id_del = string.Empty;
        public DateTime employee_deleted_date = DateTime.MinValue;
        public string description = string.Empty;

        public RDMServices.DB_ADDR employee_type_dba_del;
        public RDMServices.DB_ADDR employee_title_dba_del;
        public RDMServices.DB_ADDR description_dba_del;
        public int employee_uid_del;

        
        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public RDMServices.DB_ADDR department_dba;

        public EMPLOYEE_DELETED(RDMServices.Database db, byte[] data, int rowId)
        {
            employee_type_dba_del = new RDMServices.DB_ADDR(data, 0);
            employee_title_dba_del = new RDMServices.DB_ADDR(data, 6);
            description_dba_del = new RDMServices.DB_ADDR(data, 12);
            last_name_del = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 18, 26);
            first_name_del = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 44, 21);
            middle_init_del = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 65, 2);
            employee_id_del = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 67, 16);
            employee_uid_del = BitConverter.ToInt32(data, 84);
            employee_deleted_date = RDMServices.Database.FromUnixTime(BitConverter.ToInt32(data, 88));
            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;

            department_dba = RDMServices.Database.GetOwnerObjectDbAddr(3, db.DbHandle);
        }
    }

    public class HISTORY_RECS
    {
        public const short RecType = 28;
        private const int byteArrySize = 64;

        public static List<HISTORY> history_recs = new List<HISTORY>();
        public static int Export(RDMServices.Database db)
        {
            history_recs.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle); dbStatus == 0; dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                HISTORY hk = new HISTORY(db, data, rowCount++);

                history_recs.Add(hk);
            }

            return history_recs.Count;
        }
    }

    public class HISTORY
    {
        public DateTime datetime_when = DateTime.MinValue;
        public DateTime date_return = DateTime.MinValue;
        public DateTime date_due = DateTime.MinValue;
        public string comment = string.Empty;

        public RDMServices.DB_ADDR item_dba;
        public RDMServices.DB_ADDR to_dba;
        public RDMServices.DB_ADDR user_dba;
        public int item_parentid;
        public int item_parenttype;
        public int to_parentid;
        public int to_parenttype;

        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public HISTORY(RDMServices.Database db, byte[] data, int rowId)
        {
            item_dba = new RDMServices.DB_ADDR(data, 0);
            to_dba = new RDMServices.DB_ADDR(data, 6);
            user_dba = new RDMServices.DB_ADDR(data, 12);
            datetime_when = RDMServices.Database.FromUnixTime(BitConverter.ToInt32(data, 20));
            date_return = RDMServices.Database.FromUnixTime(BitConverter.ToInt32(data, 24));
            date_due = RDMServices.Database.FromUnixTime(BitConverter.ToInt32(data, 28));
            comment = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 32, 16);
            item_parentid = BitConverter.ToInt32(data, 48);
            item_parenttype = BitConverter.ToInt32(data, 52);
            to_parentid = BitConverter.ToInt32(data, 56);
            to_parenttype = BitConverter.ToInt32(data, 60);

            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;

        }
    }

    public class UNASSIGNEDS
    {
        public const short RecType = 25;
        public const short RecSize = 6;

        public static List<UNASSIGNED> unassigneds = new List<UNASSIGNED>();
        public static int Export(RDMServices.Database db)
        {
            unassigneds.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle); dbStatus == 0; dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[RecSize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                UNASSIGNED role = new UNASSIGNED(db, data, rowCount++);

                unassigneds.Add(role);
            }
            
            return unassigneds.Count;
        }
    }

    public class UNASSIGNED
    {
        public RDMServices.DB_ADDR description_dba;
        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public UNASSIGNED(RDMServices.Database db, byte[] data, int id)
        {
            description_dba = new RDMServices.DB_ADDR(data, 0);
            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = id;
        }
    }

}
