using RDMServices;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RDMFacilityDb
{
    /// <summary>
    /// Loads every record of type 14 and its notes into the static keyways list, and looks up
    /// single keyway names by address.
    /// </summary>
    public class KEYWAYS
    {
        public const Int16 RecType = 14;                    // Record type of Keyway
        public const Int16 KeywaysRecSize = 9;                     // Record size (bytes) of Keyway 
        public static List<KEYWAY> keyways = new List<KEYWAY>();    // Collection of all Keyway records

        public static int Export(Database db)      // Uses d_recfrst and d_recnext to extract all the Keyway (KEYWAY.DAT) records into a collection.  Returns collection count.
        {
            keyways.Clear();     // Reset the collection
            int id = 1;

            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[KeywaysRecSize];  // data record byte array
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                KEYWAY keyway = new KEYWAY(db, byteArray, id++);

                keyways.Add(keyway);
            }

            // Notes are read in a second pass after the scan, each from the stored recAddr.
            foreach (KEYWAY keyway in keyways)
            {
                keyway.notes = Database.GetRecordNotes(keyway.recAddr, db);
            }


            return keyways.Count;
        }
        /// <summary>
        /// Reads at most 9 bytes from offset 0 and stops at the first zero byte. Each byte becomes
        /// the char with the same code, so "AB\0..." gives "AB". A buffer shorter than 9 bytes with
        /// no zero in it throws IndexOutOfRangeException.
        /// </summary>
        public static string GetDescription(byte[] data)
        {
            List<char> chars = new List<char>();

            for (int i = 0; i < KeywaysRecSize; i++)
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
        /// Gets the keyway name
        /// </summary>
        /// <param name="db"></param>
        /// <param name="address"></param>
        public static string GetKeywayByAddress(Database db, DB_ADDR address)
        {
            string keyway = string.Empty;

            // Convert to an address structure
            Address addr = address.GetAddressStruc();

            // Convert to unmanaged memory
            IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf(addr));
            // The unmanaged copy is freed at the end on both the success and failure paths.
            Marshal.StructureToPtr(addr, pointer, false);

            // Check if address is valid
            Int16 result = Database.d_crset(pointer, db.DbHandle);

            // If the address cannot be made current, the empty string is returned.
            if (result == Status.SUCCESS)
            {
                byte[] byteArray = new byte[KeywaysRecSize];  // data record byte array
                // On success the addressed record is left as the current record after this method
                // returns.
                Int16 r = Database.d_recread(RecType, ref byteArray[0], db.DbHandle);
                if (r == Status.SUCCESS)
                {
                    keyway = GetDescription(byteArray);
                }
            }

            Marshal.FreeHGlobal(pointer);

            return keyway;
        }
    }
    public class KEYWAY
    {
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database
        public string? keyway_name = string.Empty;
        public List<string>? notes = new List<string>();

        public KEYWAY(Database db, byte[] data, int rowId)
        {
            // The entire 9-byte record is the name, ending at the first zero byte.
            keyway_name = Database.GetStringFromByteArrayStartingFromOffset(data, 0, KEYWAYS.KeywaysRecSize);          // offset to start of record
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
        }
    }
}
