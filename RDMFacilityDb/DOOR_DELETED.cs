/*
 * Loads deleted-door records of type 31 from a facility database into the static doors list,
 * clearing the list first. Each 68-byte record holds two 6-byte addresses, a 26-byte door number
 * at 12–37, a 21-byte area at 38–58, an unread byte 59, a 32-bit value at 60, and a 32-bit date
 * value at 64 converted with FromUnixTime. No notes are loaded for this type.
 */
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class DOORS_DELETED
    {
        public const short RecType = 31;
        private const int byteArrySize = 68;

        public static List<DOOR_DELETED> doors = new List<DOOR_DELETED>();
        public static int Export(RDMServices.Database db)
        {
            // Clearing keeps rows from an earlier facility database out of this export; IDs
            // restart at 1.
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

            // Taken from the record current during construction, passing 1, rather than from the
            // byte buffer like the other fields.
            building_dba = RDMServices.Database.GetOwnerObjectDbAddr(1, db.DbHandle);
        }
    }
}
