/*
 * Loads key records of type 11 from a facility database into the static best_keys list. Export
 * empties the list, decodes each 80-byte record into a BEST_KEY numbered from 1 in read order, and
 * then attaches notes to every key. It uses the address each key captured while it was the current
 * record.
 */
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
            // Clearing makes each call reflect only the database passed in, which matters when
            // several facility databases are exported in turn.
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

            // By now the cursor has passed every record, so each key's saved recAddr identifies
            // it.
            foreach (BEST_KEY best_key in best_keys)
            {
                best_key.notes = RDMServices.Database.GetRecordNotes(best_key.recAddr, db);
            }
            
            return best_keys.Count;
        }
    }

    /// <summary>
    /// Layout: five 6-byte addresses at bytes 0–29, a 23-byte serial text at 30–52, byte 53 unread,
    /// a 16-bit value at 54, and six 32-bit integers at 56–79.
    /// </summary>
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
            // The 32-bit value at offset 68 is converted with FromUnixTime; the other integers are
            // kept raw.
            key_oos_date = RDMServices.Database.FromUnixTime(BitConverter.ToInt32(data, 68));
            key_final_disp_uid = BitConverter.ToInt32(data, 72);
            key_final_disp_type = BitConverter.ToInt32(data, 76);

            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;

            // Reads notes for the record that is current during construction; Export later assigns
            // notes again from recAddr.
            notes = RDMServices.Database.GetRecordNotes(RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle), db);
        }
    }
}
