/*
 * Reads every employee type record, a 16-byte name, into a static list with 1-based IDs in read
 * order, and resolves a single database address to its type name. The lookup converts the DB_ADDR
 * to an Address struct, copies it into unmanaged memory for d_crset, then reads and decodes the
 * record with GetType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RDMServices;
using System.Runtime.InteropServices;

namespace RDMFacilityDb
{
    public class EMPLOYEE_TYPES
    {
        /// <summary>
        /// client_file  EMPLOYEE_TYPE_LIST  8
        ///
        /// r_employee_type
        /// char[16]
        /// 
        /// </summary>
        public const short RecType = 8;

        public const short EmployeeTypeSize = 16;

        public static List<EMPLOYEE_TYPE> types = new List<EMPLOYEE_TYPE>();

        public static int Export(Database db)
        {
            types.Clear();

            int id = 1;
            short status = Database.d_recfrst(RecType, db.DbHandle);
            while (status == 0)
            {
                byte[] data = new byte[EmployeeTypeSize];
                Database.d_recread(RecType, ref data[0], db.DbHandle);

                EMPLOYEE_TYPE employeeType = new EMPLOYEE_TYPE(db, data, id++);

                types.Add(employeeType);

                status = Database.d_recnext(db.DbHandle);
            }

            return types.Count;
        }

        /// <summary>
        /// Stops at the first zero byte or after 16 bytes. A 16-character name with no terminator
        /// still yields all 16 characters, and all-zero data gives an empty string.
        /// </summary>
        public static string GetType(byte[] data)
        {
            List<char> result = new List<char>();
            for (int i = 0; i < EmployeeTypeSize; i++)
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

        public static string GetEmployeeTypeByAddress(Database db, DB_ADDR address)
        {
            string result = string.Empty;
            Address addr = address.GetAddressStruc();
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(addr));
            Marshal.StructureToPtr(addr, ptr, false);
            // The read happens only when d_crset returns a zero status; otherwise the result stays
            // empty.
            if (Database.d_crset(ptr, db.DbHandle) == 0)
            {
                byte[] data = new byte[EmployeeTypeSize];
                // Reading as record type 8 requires that the address points at an employee type
                // record.
                if (Database.d_recread(EMPLOYEE_TYPES.RecType, ref data[0], db.DbHandle) == 0)
                {
                    result = EMPLOYEE_TYPES.GetType(data);
                }
            }

            Marshal.FreeHGlobal(ptr);

            return result;
        }
    }

    public class EMPLOYEE_TYPE
    {
        public string employee_type_name = string.Empty;
        public DB_ADDR recAddr = new DB_ADDR();

        public int ID = 0;

        public EMPLOYEE_TYPE(Database db, byte[] data, int id)
        {
            employee_type_name = Database.GetStringFromByteArrayStartingFromOffset(data, 0, EMPLOYEE_TYPES.EmployeeTypeSize);
            // Must be taken while the record just read is still current.
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);

            ID = id;
        }
    }
}
