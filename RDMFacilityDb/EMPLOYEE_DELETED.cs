/*
 * Reads every record of type 30 into the shared static list EMPLOYEES_DELETED.employees and
 * returns how many it read. Export walks the records with d_recfrst and d_recnext and copies each
 * one into a 92-byte buffer with d_recread. The EMPLOYEE_DELETED constructor then decodes fixed
 * offsets and captures the handle's current-record state. A second pass after the walk fills each
 * row's description from the address in description_dba_del.
 */
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class EMPLOYEES_DELETED
    {
        public const short RecType = 30;
        private const int byteArrySize = 92;

        /// <summary>
        /// Static and shared. Each Export clears it first, so it holds only the rows of the latest
        /// run.
        /// </summary>
        public static List<EMPLOYEE_DELETED> employees = new List<EMPLOYEE_DELETED>();
        public static int Export(RDMServices.Database db)
        {
            employees.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            // The walk continues only while a call returns 0. End of records and any error both
            // stop it without an exception, and the status of d_recread is not checked.
            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle);
                dbStatus == 0;
                dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                EMPLOYEE_DELETED emp = new EMPLOYEE_DELETED(db, data, rowCount++);

                employees.Add(emp);
            }

            foreach (EMPLOYEE_DELETED emp in employees)
            {

                emp.description = FACILITY_DESCRIPTIONS.GetFacilityDescriptionByAddress(db, emp.description_dba_del);

            }

            return employees.Count;
        }
    }

    public class EMPLOYEE_DELETED
    {
        

        public string last_name_del = string.Empty;
        public string first_name_del = string.Empty;
        public string middle_init_del = string.Empty;
        public string employee_id_del = string.Empty;
        public DateTime employee_deleted_date = DateTime.MinValue;
        public string description = string.Empty;

        public RDMServices.DB_ADDR employee_type_dba_del;
        public RDMServices.DB_ADDR employee_title_dba_del;
        public RDMServices.DB_ADDR description_dba_del;
        public int employee_uid_del;

        
        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public RDMServices.DB_ADDR department_dba;

        /// <summary>
        /// Layout of the 92-byte buffer: three 6-byte addresses at 0, 6 and 12, then
        /// zero-terminated text fields capped at 26, 21, 2 and 16 bytes, running from offset 18 to
        /// 82. Byte 83 is not read, the 32-bit uid is at 84, and Unix seconds are at 88. A stored 0
        /// for the date becomes DateTime.MinValue.
        /// </summary>
        public EMPLOYEE_DELETED(RDMServices.Database db, byte[] data, int rowId)
        {
            employee_type_dba_del = new RDMServices.DB_ADDR(data, 0);
            employee_title_dba_del = new RDMServices.DB_ADDR(data, 6);
            description_dba_del = new RDMServices.DB_ADDR(data, 12);
            last_name_del = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 18, 26);
            first_name_del = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 44, 21);
            middle_init_del = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 65, 2);
            employee_id_del = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 67, 16);
            employee_uid_del = BitConverter.ToInt32(data, 84);
            employee_deleted_date = RDMServices.Database.FromUnixTime(BitConverter.ToInt32(data, 88));
            // Both calls here take only the handle, so they describe whichever record d_recread
            // left current, and they work only inside the walk.
            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;

            department_dba = RDMServices.Database.GetOwnerObjectDbAddr(3, db.DbHandle);
        }
    }
}
