using System;
using System.Collections.Generic;
using RDMServices;

namespace RDMFacilityDb
{
    public class FACILITIES
    {
        /// <summary>
        /// R_FACILITY=0
        /// </summary>
        public const short RecType = 0;

        /// <summary>
        /// client_file  FACILITY_LIST  0;
        /// 
        /// r_cliduid    l fac_uid;
        /// 
        /// endFrecord; 
        /// R_FACDESC,
        /// d_field   dba fac_desc;
        ///
        /// endFrecord; 
        /// R_TMPFACADDR,
        /// d_field   dba fac_tmp_addr;
        ///
        /// endFrecord; 
        /// R_FACSETUP,
        /// d_field l fac_bkup_ret_per;
        /// d_field l fac_bkup_freq;
        /// d_field l fac_bld_def;       
        /// d_field l fac_cab_def;    
        /// d_field l fac_core_def;   
        /// d_field l fac_coremk_def;
        /// d_field l fac_dept_def;  
        /// d_field l fac_dis_def;   
        /// d_field l fac_door_def;  
        /// d_field l fac_empl_def;  
        /// d_field l fac_fac_def;    
        /// d_field l fac_hook_def;  
        /// d_field l fac_key_def;   
        /// d_field l fac_keymk_def;
        /// d_field l fac_krg_def;    
        /// d_field l fac_lock_def;  
        /// d_field l fac_msk_def;    
        /// d_field l fac_prod_def;  
        /// d_field l fac_rpt_def;    
        /// d_field l fac_sit_def;    
        /// d_field l fac_undef_def;
        /// d_field l fac_user_def;   
        /// d_field l fac_ser_num_key-1;
        /// d_field l fac_ser_num_cor-1;
        /// d_field l fac_ser_num_lok-1;
        /// </summary>
        private const int byteArrySize = 106; 

        public static List<FACILITY> facilities = new List<FACILITY>();

        /// <summary>
        /// Clears the shared list, walks the type-0 records, then resolves descriptions and notes.
        /// Returns the record count, which is 0 when none exist.
        /// </summary>
        public static int Export(Database db)
        {
            facilities.Clear();

           int id = 1;

            // read in data
            short status = Database.d_recfrst(FACILITIES.RecType, db.DbHandle);
            while (status == 0)
            {
                // 106 = two six-byte DB_ADDRs (12) + 22 four-byte ints (88) + three two-byte
                // shorts (6). The last short ends exactly at byte 106.
                byte[] data = new byte[byteArrySize];
                // Only data[0] is passed by reference. The array length is therefore the only
                // bound on what the constructor can read without throwing.
                Database.d_recread(FACILITIES.RecType, ref data[0], db.DbHandle);

                FACILITY facility = new FACILITY(db, data, id++);

                facilities.Add(facility);

                status = Database.d_recnext(db.DbHandle);
            }

            // get dba strings after contentIDs for all files have been loaded (database has exclusive lock, prevent spot lock errors)
            foreach (var facility in facilities)
            {
                facility.description = FACILITY_DESCRIPTIONS.GetFacilityDescriptionByAddress(db, facility.description_dba);
                facility.notes = Database.GetRecordNotes(facility.recAddr, db);     
            }

            return facilities.Count;
        }

    }

    ///<summary>
    ///
    /// The client file FACILITY_INFO is used to define configuration options for new users.
    /// This file is mostly used in region 7 containing a single record.
    ///
    /// The configuration options are initialized based on the information provided in this 
    /// file when a client is exported.
    ///
    ///client_file  FACILITY_INFO  0
    ///int fac_uid;
    ///int fac_desc_dba;
    ///
    ///int fac_tmp_addr_dba;
    ///int fac_bkup_ret_per;
    ///int fac_bkup_freq;
    ///int fac_bld_def;       /* MAK_MNEMONICS */
    ///int fac_cab_def;       /* MAK_MNEMONICS */
    ///int fac_core_def;      /* MAK_MNEMONICS */
    ///int fac_coremk_def;     /* MAK_MNEMONICS */
    ///int fac_dept_def;      /* MAK_MNEMONICS */
    ///int fac_dis_def;       /* MAK_MNEMONICS */
    ///int fac_door_def;      /* MAK_MNEMONICS */
    ///int fac_empl_def;      /* MAK_MNEMONICS */
    ///int fac_fac_def;       /* MAK_MNEMONICS */
    ///int fac_hook_def;      /* MAK_MNEMONICS */
    ///int fac_key_def;       /* MAK_MNEMONICS */
    ///int fac_keymk_def;     /* MAK_MNEMONICS */
    ///int fac_krg_def;       /* MAK_MNEMONICS */
    ///int fac_lock_def;      /* MAK_MNEMONICS */
    ///int fac_msk_def;       /* MAK_MNEMONICS */
    ///int fac_prod_def;      /* MAK_MNEMONICS */
    ///int fac_rpt_def;       /* MAK_MNEMONICS */
    ///int fac_sit_def;       /* MAK_MNEMONICS */
    ///int fac_undef_def;     /* MAK_MNEMONICS */
    ///int fac_user_def;      /* MAK_MNEMONICS */
    ///short fac_ser_num;      /* key serial -1 */
    ///short fac_ser_num_cor;  /* core serial -1 */
    ///short fac_ser_num_lok;  /* lock serial -1 */
    ///
    ///
    /// CHECKSUM =  49968 16488 49961 7502
    ///</summary>
    public class FACILITY
    {
        public DB_ADDR            description_dba = new DB_ADDR();
        public DB_ADDR        facility_tmp_dba = new DB_ADDR();
        public int                backup_retention;
        public int                backup_frequency;
        public int                building_default;
        public int                cabinet_default;
        public int                core_default;
        public int                coremark_default;
        public int                department_default;
        public int                displaced_default;
        public int                door_default;
        public int                employee_default;
        public int                facility_default;
        public int                hook_default;
        public int                key_default;
        public int                keymark_default;
        public int                keyring_default;
        public int                lock_default;
        public int                masterkey_default;
        public int                product_default;
        public int                report_default;
        public int                site_default;
        public int                unassigned_default;
        public int                user_default;
        public Int16      key_serial;
        public Int16      core_serial;
        public Int16      lock_serial;

        public DB_ADDR recAddr = new DB_ADDR();

        public int ID = 0;
        public List<string> notes = new List<string>();
        public string description = string.Empty;

        /// <summary>
        /// The offsets below step by field width in declaration order, so inserting a field shifts
        /// every later offset. BitConverter decodes in the host's byte order, as reported by
        /// BitConverter.IsLittleEndian.
        /// </summary>
        public FACILITY(Database db, byte[] data, int rowId)
        {
            description_dba = new DB_ADDR(data, 0);
            facility_tmp_dba = new DB_ADDR(data, 0 + 6);
            // The int block starts at 12, right after the two addresses. Each int is 4 bytes, so
            // user_default, the 22nd, sits at 12 + 21 × 4 = 96.
            backup_retention      = BitConverter.ToInt32(data, 0 + 12);
            backup_frequency      = BitConverter.ToInt32(data, 0 + 16); 
            building_default      = BitConverter.ToInt32(data, 0 + 20); 
            cabinet_default       = BitConverter.ToInt32(data, 0 + 24);  
            core_default          = BitConverter.ToInt32(data, 0 + 28);
            coremark_default      = BitConverter.ToInt32(data, 0 + 32);
            department_default    = BitConverter.ToInt32(data, 0 + 36);
            displaced_default     = BitConverter.ToInt32(data, 0 + 40); 
            door_default          = BitConverter.ToInt32(data, 0 + 44);
            employee_default      = BitConverter.ToInt32(data, 0 + 48);
            facility_default      = BitConverter.ToInt32(data, 0 + 52);
            hook_default          = BitConverter.ToInt32(data, 0 + 56);
            key_default           = BitConverter.ToInt32(data, 0 + 60);
            keymark_default       = BitConverter.ToInt32(data, 0 + 64);
            keyring_default       = BitConverter.ToInt32(data, 0 + 68);
            lock_default          = BitConverter.ToInt32(data, 0 + 72);
            masterkey_default     = BitConverter.ToInt32(data, 0 + 76);
            product_default       = BitConverter.ToInt32(data, 0 + 80);
            report_default        = BitConverter.ToInt32(data, 0 + 84);
            site_default          = BitConverter.ToInt32(data, 0 + 88);
            unassigned_default    = BitConverter.ToInt32(data, 0 + 92);
            user_default          = BitConverter.ToInt32(data, 0 + 96);
            // The three serials are 16-bit values at 100, 102 and 104. Reading lock_serial with
            // ToInt32 would need bytes 104 to 107, which is past the 106-byte buffer, so
            // BitConverter would throw.
            key_serial            = BitConverter.ToInt16(data, 0 + 100);
            core_serial           = BitConverter.ToInt16(data, 0 + 102);
            lock_serial = BitConverter.ToInt16(data, 0 + 104);
            ID = rowId;
            // Captured while this record is current, because Export reads notes through recAddr
            // after the walk has moved on.
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
        }


    }
}
