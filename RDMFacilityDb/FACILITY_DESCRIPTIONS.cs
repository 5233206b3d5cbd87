/*
 * Holds the 30-character description records that other record types point to by address. Export
 * walks all of them into a static list with 1-based IDs. GetFacilityDescriptionByAddress reads a
 * single record straight from the database, not from that list; BUILDINGS, DEPARTMENTS, FACILITIES
 * and KEYRINGS call it in their second pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RDMServices;
using System.Runtime.InteropServices;

namespace RDMFacilityDb
{
    public class FACILITY_DESCRIPTIONS
    {
        /// <summary>
        /// 
        /// R_FACDESC=4
        /// 
        ///
        /// R_FACDESC  
        /// c30
        /// 
        /// </summary>
        public const short RecType = 4;

        /// <summary>
        /// 
        /// R_FACDESC  
        /// c30
        /// 
        /// </summary>
        public const short FacilityDescriptionSize = 30;

        public static List<FACILITY_DESCRIPTION> descriptions = new List<FACILITY_DESCRIPTION>();
        
        /// <summary>
        /// Clears the list, then adds one entry per record from d_recfrst onward until d_recnext
        /// returns a nonzero status; returns the count.
        /// </summary>
        public static int Export(Database db)
        {
            descriptions.Clear();

            int id = 1;
            short status = Database.d_recfrst(RecType, db.DbHandle);
            while (status == 0)
            {
                byte[] data = new byte[FacilityDescriptionSize];
                Database.d_recread(RecType, ref data[0], db.DbHandle);

                FACILITY_DESCRIPTION description = new FACILITY_DESCRIPTION(db, data, id++);

                descriptions.Add(description);

                status = Database.d_recnext(db.DbHandle);
            }

            return descriptions.Count;
        }

        /// <summary>
        /// Builds the text from the bytes up to the first zero within the 30-byte field, mapping
        /// each byte to the char with the same code. For "Main Campus" followed by zeros, it
        /// returns those 11 characters.
        /// </summary>
        public static string GetDescription(byte[] data)
        {
            List<char> result = new List<char>();
            for (int i = 0; i < FacilityDescriptionSize; i++)
            {
                if (data[i] > 0)
                {
                    result.Add( Convert.ToChar(data[i]));
                }
                else
                {
                    break;
                }
            }

            return new string(result.ToArray());
        }

        /// <summary>
        /// Returns an empty string if positioning or reading fails, so callers get empty text
        /// rather than an error for an address that cannot be read.
        /// </summary>
        public static string GetFacilityDescriptionByAddress(Database db, DB_ADDR address)
        {
            string result = string.Empty;
            Address addr = address.GetAddressStruc();
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(addr));
            // d_crset takes a pointer, so the Address struct is first copied into unmanaged
            // memory, and that block is freed once the reads are done.
            Marshal.StructureToPtr(addr, ptr, false);
            if (Database.d_crset(ptr, db.DbHandle) == 0)
            {
                byte[] data = new byte[FacilityDescriptionSize];
                if (Database.d_recread(FACILITY_DESCRIPTIONS.RecType, ref data[0], db.DbHandle) == 0)
                {
                    result = FACILITY_DESCRIPTIONS.GetDescription(data);
                }
            }

            Marshal.FreeHGlobal(ptr);

            return result;
        }
    }

    ///<summary>
    ///
    /// The client file FACILITY_DESCRIPTIONS_INFO is used to describe a facility. 
    /// The FACILITY_INFO file is entirely merged with the FACILITY_INFO file on export 
    /// to produce one row per facility. The dba values are declared in the FACILITY_INFO file.
    ///
    /// client_file  FACDESC_LIST  4
    /// int fac_descUID;
    /// char fac_desc[30];
    ///
    /// CHECKSUM =  49960 16488 49960 16488
    ///
    ///</summary>
    public class FACILITY_DESCRIPTION
    {
        public DB_ADDR recAddr = new DB_ADDR();

        private int ID = 0;
        public string description = string.Empty;

        public FACILITY_DESCRIPTION(Database db, byte[] data, int id)
        {
            // Decodes the text through the database helper rather than through GetDescription.
            description = Database.GetStringFromByteArrayStartingFromOffset(data, 0, FACILITY_DESCRIPTIONS.FacilityDescriptionSize);
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);

            ID = id;
        }
    }
}
