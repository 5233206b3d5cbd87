/*
 * Decodes activity log records of type 41 from a facility database into a static list. Each
 * 28-byte record holds two 32-bit integers, a 16-byte user text at bytes 8–23 and an unsigned
 * 32-bit value at bytes 24–27. Export walks the records of this type in database order and numbers
 * them from 1.
 */
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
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
                // Kept as the raw 32-bit integer, unlike the date fields of other record types,
                // which go through FromUnixTime.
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

            // The walk stops at the first nonzero status, so when the type has no records nothing
            // is added.
            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle); dbStatus == 0; dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                ACTIVITY_LOG log_rec = new ACTIVITY_LOG(db, data, rowCount++);

                log_recs.Add(log_rec);
            }

            return log_recs.Count;
        }

    }
}
