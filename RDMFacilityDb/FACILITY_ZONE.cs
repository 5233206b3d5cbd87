/*
 * Reads the 30-byte facility zone names (record type 1) into a static list with 1-based IDs, and
 * resolves a single zone address to its name. The lookup follows the same path as the description
 * lookup: DB_ADDR to Address struct, an unmanaged copy, d_crset, then d_recread and
 * GetDescription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RDMServices;
using System.Runtime.InteropServices;

namespace RDMFacilityDb
{
    public class FACILITY_ZONES
    {
        /// <summary>
        /// 
        /// R_FACZON=1
        /// 
        ///
        /// R_FACZON  
        /// c30
        /// 
        /// </summary>
        public const short RecType = 1;

        /// <summary>
        /// 
        /// R_FACZON  
        /// c30
        /// 
        /// </summary>
        public const short FacilityZoneSize = 30;

        public static List<FACILITY_ZONE> facility_zones = new List<FACILITY_ZONE>();

        /// <summary>
        /// Returns the count; calling it again clears and rebuilds the list rather than appending
        /// to it.
        /// </summary>
        public static int Export(Database db)
        {
            facility_zones.Clear();

            int id = 1;
            short status = Database.d_recfrst(RecType, db.DbHandle);
            while (status == 0)
            {
                byte[] data = new byte[FacilityZoneSize];
                Database.d_recread(RecType, ref data[0], db.DbHandle);

                FACILITY_ZONE facility_zone = new FACILITY_ZONE(db, data, id++);

                facility_zones.Add(facility_zone);

                status = Database.d_recnext(db.DbHandle);
            }

            return facility_zones.Count;
        }

        /// <summary>
        /// Decodes a zone name from the bytes up to the first zero, at most 30. The bytes N, o, r,
        /// t, h, 0 give "North", and 30 nonzero bytes give all 30 characters.
        /// </summary>
        public static string GetDescription(byte[] data)
        {
            List<char> result = new List<char>();
            for (int i = 0; i < FacilityZoneSize; i++)
            {
                if (data[i] > 0)
                {
                    result.Add(Convert.ToChar(data[i]));
                }
                else
                {
                    break;
                }
            }

            return new string(result.ToArray());
        }

        /// <summary>
        /// A non-empty result needs zero statuses from both d_crset and d_recread; the unmanaged
        /// copy of the address is freed either way.
        /// </summary>
        public static string GetFacilityZoneByAddress(Database db, DB_ADDR address)
        {
            string result = string.Empty;
            Address addr = address.GetAddressStruc();
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(addr));
            Marshal.StructureToPtr(addr, ptr, false);
            if (Database.d_crset(ptr, db.DbHandle) == 0)
            {
                byte[] data = new byte[FacilityZoneSize];
                // Reads as record type 1, so the address must point at a zone record.
                if (Database.d_recread(FACILITY_ZONES.RecType, ref data[0], db.DbHandle) == 0)
                {
                    result = FACILITY_ZONES.GetDescription(data);
                }
            }

            Marshal.FreeHGlobal(ptr);

            return result;
        }

    }

    ///<summary>
    ///
    /// The client file FACZONE_LIST is used to describe the facility zones used by the 
    /// facility locksmith. Like the other description lists, the facility zone description
    /// is a dba pointer in the FAC_LIST file.
    ///
    ///client_file  FACZONE_LIST  1
    /// int fac_zone_uid;
    /// char fac_zone[30];
    ///
    /// CHECKSUM =  4521 1066 4521 1066
    ///</summary>
    public class FACILITY_ZONE
    {
        public DB_ADDR recAddr = new DB_ADDR();

        /// <summary>
        /// Holds the 1-based read position that Export assigns.
        /// </summary>
        private int ID = 0;
        public string facility_zone_name = string.Empty;

        public FACILITY_ZONE(Database db, byte[] data, int id)
        {
            facility_zone_name = Database.GetStringFromByteArrayStartingFromOffset(data, 0, FACILITY_ZONES.FacilityZoneSize);
            // Captured while the record just read is current, right after d_recread in Export.
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);

            ID = id;
        }
    }
}
