/*
 * Loads every record of type 28 into the static list HISTORY_RECS.history_recs, replacing what an
 * earlier Export left there, and returns the count. The HISTORY constructor decodes each 64-byte
 * buffer and also records the handle's current-record address.
 */
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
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

            // Any nonzero status from d_recfrst or d_recnext ends the walk quietly. A record type
            // with no records gives a count of 0.
            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle); dbStatus == 0; dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                HISTORY history = new HISTORY(db, data, rowCount++);

                history_recs.Add(history);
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

        /// <summary>
        /// Decodes the 64 bytes: addresses at 0, 6 and 12, with bytes 18 and 19 skipped, then three
        /// Unix-second times at 20, 24 and 28 (0 gives DateTime.MinValue). A comment of at most 16
        /// bytes starts at 32, and four 32-bit integers sit at 48, 52, 56 and 60, ending exactly at
        /// the buffer's size.
        /// </summary>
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
}
