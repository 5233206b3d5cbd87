/*
 * Loads every type-18 record into the static doors list, decoding each 64-byte record into a DOOR
 * with its text fields, uid and owning building address. A failed d_recread throws and ends the
 * export, leaving the list with only the doors read before the failure.
 */
using RDMServices;
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class DOORS
    {
        public const Int16 RecType = 18;
        const int byteArrySize = 64;

        public static List<DOOR> doors = new List<DOOR>();
        public static int Export(Database db)
        {
            doors.Clear();

            int id = 1;
            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[byteArrySize];
                Int16 result = Database.d_recread(RecType, ref byteArray[0], db.DbHandle);
                if (result == Status.SUCCESS)
                {
                    DOOR door = new DOOR(db, byteArray, id++);
                    doors.Add(door);
                }
                else
                {
                    throw new Exception("Read error in DOORS.Export( ).  Error code = " + result.ToString());
                }
            }

            // This pass replaces the notes list that the constructor already fetched, again using
            // each door's saved recAddr.
            foreach (DOOR door in doors)
            {
               door.notes = Database.GetRecordNotes(door.recAddr, db);
            }

            return doors.Count;
        }
    }
    public class DOOR
    {
        public DB_ADDR description_dba;
        public DB_ADDR door_type_dba;
        public string? door_number = string.Empty;
        public string? area = string.Empty;
        public int door_uid;
        public DB_ADDR recAddr;
        public int ID;
        public DB_ADDR building_dba;

        public string? description = string.Empty;
        public List<string>? notes = new List<string>();

        public DOOR(Database db, byte[] data, int rowId)
        {
            description_dba = new DB_ADDR(data, 0);
            door_type_dba = new DB_ADDR(data, sizeof(Int16) + sizeof(Int16) + sizeof(Int16));
            // Layout: two addresses at 0 and 6, door_number at 12–37 (26 bytes), area at 38–58 (21
            // bytes) and the uid at 60–63, filling the 64-byte record.
            door_number = Database.GetStringFromByteArrayStartingFromOffset(data, 12, 26);
            area = Database.GetStringFromByteArrayStartingFromOffset(data, 12 + 26, 21);
            door_uid = BitConverter.ToInt32(data, 60);
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
            // This must run while this door is the current record, because the owner lookup takes
            // only the database handle and not an address or the byte buffer.
            building_dba = Database.GetOwnerObjectDbAddr(0, db.DbHandle);
            notes = Database.GetRecordNotes(Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle), db);
        }
    }

}
