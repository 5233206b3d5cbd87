using RDMServices;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RDMFacilityDb
{
    /// <summary>
    /// Loads all facility user records (type 21), with their notes, and resolves a login by
    /// address.
    /// </summary>
    public class FACILITY_USERS
    {
        public const Int16 RecType = 21;                    // Record type of Facility User
        public const Int16 FacilityUserSize = 16;                     // Record size (bytes) of Facility User 
        public static List<FACILITY_USER> facility_users = new List<FACILITY_USER>();    // Collection of all Facility User records

        public static int Export(Database db)      // Uses d_recfrst and d_recnext to extract all the Facility (FACILITY_USER.DAT) records into a collection.  Returns collection count.
        {
            facility_users.Clear();     // Reset the collection
            int id = 1;

            // Any status other than SUCCESS ends the scan. With no records, the list is empty and
            // 0 is returned.
            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[FacilityUserSize];  // data record byte array
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                // The constructor reads the current record's address, so it must run before
                // d_recnext.
                FACILITY_USER facility_user = new FACILITY_USER(db, byteArray, id++);

                facility_users.Add(facility_user);
            }
            // After the scan, each row's notes are loaded again from its saved recAddr, replacing
            // the value set in the constructor.
            foreach(FACILITY_USER facilityUser in facility_users)
            {
                facilityUser.notes = Database.GetRecordNotes(facilityUser.recAddr, db);
            }

            return facility_users.Count;
        }
        /// <summary>
        /// Returns the bytes before the first zero, at most 16. Bytes 97, 98, 0 give "ab".
        /// </summary>
        public static string GetString(byte[] data)
        {
            List<char> chars = new List<char>();

            for (int i = 0; i < FacilityUserSize; i++)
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
        /// Gets the facility user name
        /// </summary>
        /// <param name="db"></param>
        /// <param name="address"></param>
        public static string GetFacilityUSERByAddress(Database db,DB_ADDR address)
        {
            string facilityUser = string.Empty;

            // Convert to an address structure
            Address addr = address.GetAddressStruc();

            // Convert to unmanaged memory
            IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf(addr));
            Marshal.StructureToPtr(addr, pointer, false);

            // Check if address is valid
            Int16 result = Database.d_crset(pointer, db.DbHandle);

            if (result == Status.SUCCESS)
            {
                byte[] byteArray = new byte[FacilityUserSize];  // data record byte array
                Int16 r = Database.d_recread(RecType, ref byteArray[0], db.DbHandle);
                if (r == Status.SUCCESS)
                {
                    facilityUser = GetString(byteArray);
                }
            }

            // Freed on both paths.
            Marshal.FreeHGlobal(pointer);

            return facilityUser;
        }
    }
    public class FACILITY_USER
    {
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database
        public string? user_login = string.Empty;
        public List<string>? notes = new List<string>();
        public FACILITY_USER(Database db, byte[] data, int id)
        {
            user_login = Database.GetStringFromByteArrayStartingFromOffset(data, 0, FACILITY_USERS.FacilityUserSize);          // offset to start of record
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = id;
            // Reads the notes of the record current at construction. Export then assigns them
            // again.
            notes = Database.GetRecordNotes(Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle), db);
        }
    }
}
