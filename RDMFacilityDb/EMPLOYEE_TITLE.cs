/*
 * Reads every employee title record, each a bare 23-byte name, into a static list with 1-based
 * IDs, and separately turns a single database address into its title text. The lookup marshals the
 * address into unmanaged memory, positions on it with d_crset, reads the record and decodes it
 * with GetTitle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RDMServices;
using System.Runtime.InteropServices;

namespace RDMFacilityDb
{
    public class EMPLOYEE_TITLES
    {
        /// <summary>
        /// R_EMPTITLE=7
        /// client_file  EMPLOYEE_TITLE_LIST  7
        ///
        /// r_employee_title
        /// char[23]
        /// 
        /// </summary>
        public const short RecType = 7;

        public const short EmployeeTitleSize = 23;

        public static List<EMPLOYEE_TITLE> titles = new List<EMPLOYEE_TITLE>();

        public static int Export(Database db)
        {
            titles.Clear();

            int id = 1;
            short status = Database.d_recfrst(RecType, db.DbHandle);
            while (status == 0)
            {
                byte[] data = new byte[EmployeeTitleSize];
                Database.d_recread(RecType, ref data[0], db.DbHandle);

                EMPLOYEE_TITLE title = new EMPLOYEE_TITLE(db, data, id++);

                titles.Add(title);

                status = Database.d_recnext(db.DbHandle);
            }

            return titles.Count;
        }

        /// <summary>
        /// Copies bytes until the first zero byte or until 23 bytes have been read. For example,
        /// the bytes C, E, O, 0 give "CEO", and a leading zero gives an empty string. Each byte
        /// becomes the char with the same code.
        /// </summary>
        public static string GetTitle(byte[] data)
        {
            List<char> result = new List<char>();
            for (int i = 0; i < EmployeeTitleSize; i++)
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
        /// Returns an empty string when either d_crset or d_recread gives a nonzero status.
        /// </summary>
        public static string GetEmployeeTitleByAddress(Database db, DB_ADDR address)
        {
            string result = string.Empty;
            Address addr = address.GetAddressStruc();
            // The unmanaged block is freed after the reads, whichever branch ran.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(addr));
            Marshal.StructureToPtr(addr, ptr, false);
            if (Database.d_crset(ptr, db.DbHandle) == 0)
            {
                byte[] data = new byte[EmployeeTitleSize];
                if (Database.d_recread(EMPLOYEE_TITLES.RecType, ref data[0], db.DbHandle) == 0)
                {
                    result = EMPLOYEE_TITLES.GetTitle(data);
                }
            }

            Marshal.FreeHGlobal(ptr);

            return result;
        }
    }

    public class EMPLOYEE_TITLE
    {
        public string employee_title_name = string.Empty;
        public DB_ADDR recAddr = new DB_ADDR();

        public int ID = 0;

        public EMPLOYEE_TITLE(Database db, byte[] data, int id)
        {
            employee_title_name = Database.GetStringFromByteArrayStartingFromOffset(data, 0, EMPLOYEE_TITLES.EmployeeTitleSize);
            // Taken from the current record, so it must be read right after d_recread, before the
            // walk moves on.
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);

            ID = id;
        }
    }
}
