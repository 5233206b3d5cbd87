using RDMServices;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RDMFacilityDb
{
    /// <summary>
    /// Loads all door type records (type 19) and looks up a name by database address.
    /// </summary>
    public class DOOR_TYPES
    {
        public const Int16 RecType = 19;                    // Record type of Door Types
        public const Int16 DoorTypeSize = 21;                     // Record size (bytes) of Door Type
        public static List<DOOR_TYPE> door_types = new List<DOOR_TYPE>();    // Collection of all Door Type records

        public static int Export(Database db)      // Uses d_recfrst and d_recnext to extract all the Door (DOOR_TYPE.DAT) records into a collection.  Returns collection count.
        {
            door_types.Clear();     // Reset the collection
            int id = 1;

            // Any status other than SUCCESS ends the scan. With no records the list stays empty
            // and 0 is returned.
            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[DoorTypeSize];  // data record byte array
                // The buffer must be at least DoorTypeSize bytes, because the native read fills
                // memory from byteArray[0].
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                // ID runs 1, 2, 3 in scan order. It is not stored in the file, so it shifts when
                // records are added or removed.
                DOOR_TYPE door_type = new DOOR_TYPE(db, byteArray, id++);

                door_types.Add(door_type);
            }

            return door_types.Count;
        }
        /// <summary>
        /// Copies bytes up to the first zero, or all 21 if none. Each byte becomes the char with
        /// the same code, so 65, 66, 0 gives "AB".
        /// </summary>
        public static string GetType(byte[] data)
        {
            List<char> chars = new List<char>();

            for (int i = 0; i < DoorTypeSize; i++)
            {
                if (data[i] == 0)
                {
                    break;
                }
                else
                {
                    chars.Add(Convert.ToChar(data[i]));
                }
            }

            return new string(chars.ToArray());
        }
        /// <summary>
        /// Gets the door type name
        /// </summary>
        /// <param name="db"></param>
        /// <param name="address"></param>
        public static string GetDoorTypeByAddress(Database db,DB_ADDR address)
        {
            string doorType = string.Empty;

            // Convert to an address structure
            Address addr = address.GetAddressStruc();

            // Convert to unmanaged memory
            IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf(addr));
            // The block is newly allocated, so there is no earlier content to release.
            Marshal.StructureToPtr(addr, pointer, false);

            // Check if address is valid
            Int16 result = Database.d_crset(pointer, db.DbHandle);

            if (result == Status.SUCCESS)
            {
                byte[] byteArray = new byte[DoorTypeSize];  // data record byte array
                Int16 r = Database.d_recread(RecType, ref byteArray[0], db.DbHandle);
                if (r == Status.SUCCESS)
                {
                    doorType = GetType(byteArray);
                }
            }

            // Freed on both the success and failure paths.
            Marshal.FreeHGlobal(pointer);

            return doorType;
        }
    }
    public class DOOR_TYPE
    {
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database
        public string? door_type_name = string.Empty;
        public DOOR_TYPE(Database db, byte[] data, int id)
        {
            door_type_name = Database.GetStringFromByteArrayStartingFromOffset(data, 0, DOOR_TYPES.DoorTypeSize);          // offset to start of record
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = id;
        }

    }
}
