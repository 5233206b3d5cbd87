/*
 * Loads every department record into a static list, giving each a 1-based ID in read order, then
 * fills in each department's description and notes in a second pass. Each 29-byte record holds a
 * 6-byte description address followed by a 23-byte name.
 */
using System.Collections.Generic;
using RDMServices;

namespace RDMFacilityDb
{
    public class DEPARTMENTS
    {
        /// <summary>
        /// 
        /// R_DEPARTMENT=5
        /// 
        /// client_file  DEPARTMENT_LIST  5
        ///
        /// R_CLIDUID R_FACDESC    R_DEPARTMENT
        /// int        dbaddr       char[23]
        /// 
        /// </summary>
        public const short RecType = 5;

        /// <summary>
        /// 
        /// R_DEPARTMENT=5
        /// 
        /// client_file  DEPARTMENT_LIST  5
        ///
        /// R_FACDESC    R_DEPARTMENT
        /// dbaddr       char[23]
        /// 
        /// </summary>
        public const short DepartmentSize = (6 + 23);

        public static List<DEPARTMENT> departments = new List<DEPARTMENT>();

        /// <summary>
        /// Returns the number of departments read; the list is cleared first, so a second call
        /// replaces the list rather than appending to it.
        /// </summary>
        public static int Export(Database db)
        {
            departments.Clear();

            int id = 1;
            short status = Database.d_recfrst(RecType, db.DbHandle);
            // The loop continues only while the status is 0; the status that d_recread returns is
            // not checked.
            while (status == 0)
            {
                byte[] data = new byte[DepartmentSize];
                Database.d_recread(RecType, ref data[0], db.DbHandle);

                DEPARTMENT department = new DEPARTMENT(db, data, id++);

                departments.Add(department);                

                status = Database.d_recnext(db.DbHandle);
            }

            // This second pass runs after the d_recfrst/d_recnext walk has ended. It resolves each
            // description address through FACILITY_DESCRIPTIONS and reads the notes from the
            // address saved for each record.
            foreach (var department in departments)
            {
                department.description = FACILITY_DESCRIPTIONS.GetFacilityDescriptionByAddress(db, department.description_dba);
                department.notes = Database.GetRecordNotes(department.recAddr, db);     
            }

            return departments.Count;
        }

    }

    public class DEPARTMENT
    {
        public DB_ADDR description_dba = new DB_ADDR();
        public string department_name = string.Empty;
        public string description = string.Empty;
        public List<string> notes = new List<string>();
        public DB_ADDR recAddr = new DB_ADDR();

        public int ID = 0;

        public DEPARTMENT(Database db, byte[] data, int rowId)
        {
            description_dba = new DB_ADDR(data, 0);
            department_name = Database.GetStringFromByteArrayStartingFromOffset(data, 6, 23);
            // The address comes from the database's current position, so this must run while the
            // record just read is still current.
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);

            ID = rowId;
        }
    }
}
