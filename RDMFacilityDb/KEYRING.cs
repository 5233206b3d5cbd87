using System;
using System.Collections.Generic;
using RDMServices;

namespace RDMFacilityDb
{
    public class KEYRINGS
    {
        /// <summary>
        /// R_KEYRING=16
        /// </summary>
        public const short RecType = 16;

        /// <summary>
        /// char krg_id[21];              
        /// d_datetime krg_oos_date;      
        /// 
        /// endFrecord;       
        /// R_FACDESC,
        /// d_field   dba  krg_desc;              
        /// 
        /// endFrecord;         
        /// R_DISP,
        /// d_field dba  krg_disp_addr;           
        /// d_field l    krg_disp_uid;            
        /// d_field l    krg_disp_type;           
        /// d_field l    krg_uid;                 
        /// </summary>
        private const int byteArrySize = 52; 

        public static List<KEYRING> keyRings = new List<KEYRING>();

        /// <summary>
        /// Clears the shared list, walks the type-16 records, then resolves descriptions and notes.
        /// The resolved description text is written to keyring_description. Returns the count,
        /// which is 0 when there are no records.
        /// </summary>
        public static int Export(Database db)
        {
            keyRings.Clear();

            int id = 1;

            // read in data
            short status = Database.d_recfrst(KEYRINGS.RecType, db.DbHandle);
            while (status == 0)
            {
                // 52 bytes: addresses at 0 and 6, a 21-byte id at 12 to 32, three ints at 36, 40
                // and 44, and the date value at 48 to 51.
                byte[] data = new byte[byteArrySize];
                Database.d_recread(KEYRINGS.RecType, ref data[0], db.DbHandle);

                KEYRING keyring = new KEYRING(db, data, id++);

                keyRings.Add(keyring);

                status = Database.d_recnext(db.DbHandle);
            }

            // get dba strings after contentIDs for all files have been loaded (database has exclusive lock, prevent spot lock errors)
            foreach (var keyring in keyRings)
            {
                keyring.keyring_description = FACILITY_DESCRIPTIONS.GetFacilityDescriptionByAddress(db, keyring.description_dba);
                keyring.notes = Database.GetRecordNotes(keyring.recAddr, db);     
            }

            return keyRings.Count;
        }
    }

    /// <summary>
    /// 
    /// The client file KEYRING is used to display the records of a specified
    /// keyring.  The KEYRING file contains one record describing a specified 
    /// keyring, the records of the keyring are stored in the KEYRING_KEY file.  
    ///
    ///  client_file  KEYRING_LIST 16
    ///
    ///  The KEYRING_LIST file contains a detail description area, FACILITY_
    /// DESCRIPTIONS, which the facility can define to give additional 
    /// information about the keyring.  This file contains a DBA string that 
    /// cannot be referenced with a database status function.  The dba address is 
    /// passed to a member function of RDM_DB object, the dba address is 
    /// decoded, and the set address of the SITE_DESCRIPTIONS content is 
    /// retrieved and copied into a string format containing the site description.
    /// 
    /// char krg_id[21];               /* keyring name          */
    /// d_datetime krg_oos_date;       /* out of service date   */ 
    /// int description_dba;           /* description           */
    /// int keyring_disposition_dba;   /* disposition string    */
    /// int keyring_uid;               /* keyring unique id     */
    /// int keyring_disposition_uid;   /* issue disposition uid */
    /// int keyring_disposition_type;  /* issue disposition type*/
    ///
    /// CHECKSUM =  49992 16506 49984 1588
    ///</summary>
    public class KEYRING
    {
        public DB_ADDR            description_dba = new DB_ADDR();
        public DB_ADDR            keyring_disposition_dba = new DB_ADDR();
        public int                keyring_uid;
        public int                keyring_disposition_uid;
        public int                keyring_disposition_type;

        public int ID = 0;
        public DB_ADDR recAddr = new DB_ADDR();
        public string keyring_id = string.Empty;
        public DateTime keyring_oos_date = DateTime.MinValue;
        public string description = string.Empty;
        public List<string> notes = new List<string>();

        public string keyring_description = string.Empty;

        /// <summary>
        /// The byte order read here differs from the field order in the summary above. Both
        /// addresses come first, then the id, and the date is last. Bytes 33 to 35 are never read.
        /// </summary>
        public KEYRING(Database db, byte[] data, int rowId)
        {
            description_dba = new DB_ADDR(data, 0);
            keyring_disposition_dba = new DB_ADDR(data, 0 + 6);
            keyring_id = Database.GetStringFromByteArrayStartingFromOffset(data, 0 + 12, 21);
            keyring_uid = BitConverter.ToInt32(data, 0 + 36);
            keyring_disposition_uid = BitConverter.ToInt32(data, 0 + 40);
            keyring_disposition_type = BitConverter.ToInt32(data, 0 + 44);
            // The out-of-service date is stored as a 32-bit value and converted by
            // Database.FromUnixTime. It occupies the last four bytes of the 52-byte buffer.
            keyring_oos_date = Database.FromUnixTime(BitConverter.ToInt32(data, 0 + 48));
            ID = rowId;
            // Must run while this record is current, before Export calls d_recnext.
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
        }
    }
}
