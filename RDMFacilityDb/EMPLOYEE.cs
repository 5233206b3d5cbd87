/*
 * Loads every type-6 record into the static employees list, decoding each 88-byte record into an
 * EMPLOYEE. Export first walks the records with d_recfrst and d_recnext, building each object
 * while its record is current so the constructor can capture its address and owning department. A
 * second pass then resolves the description text through FACILITY_DESCRIPTIONS and fetches notes
 * by the saved address. Each call empties and refills the shared list.
 */
using RDMServices;
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class EMPLOYEES
    {
        public const Int16 RecType = 6;                // Record type of employee
        const int byteArrySize = 88;                    // Record data size (bytes) of employee row
        public static List<EMPLOYEE> employees = new List<EMPLOYEE>();   // Collection of all employee records
                                                                         // Uses d_recfrst and d_recnext to extract all the employee (EMPLOYEE.DAT) records into a collection.  Returns collection count.
        public static int Export(Database db)
        {
            employees.Clear();      // Reset the collection
            int id = 1;

            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[byteArrySize];  // data record byte array
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                EMPLOYEE employee = new EMPLOYEE(db, byteArray, id++);

                employees.Add(employee);
            }
            
            // By-address lookups such as DOOR_TYPES.GetDoorTypeByAddress move the current record
            // with d_crset, so running them after the scan keeps that repositioning out of the
            // d_recnext walk.
            foreach(EMPLOYEE employee in employees)
            {
                employee.description = FACILITY_DESCRIPTIONS.GetFacilityDescriptionByAddress(db, employee.description_dba);
                employee.notes = Database.GetRecordNotes(employee.recAddr, db);
            }


            return employees.Count;
        }
    }
    public class EMPLOYEE
    {
        public DB_ADDR employee_type_dba;
        public DB_ADDR employee_title_dba;
        public DB_ADDR description_dba;
        public DB_ADDR department_dba;
        public string? last_name = string.Empty;
        public string? first_name = string.Empty;
        public string? middle_init = string.Empty;
        public string? employee_id = string.Empty;
        public int employee_uid;
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database

        public string? description = string.Empty;
        public List<string>? notes = new List<string>();

        public EMPLOYEE(Database db, byte[] data, int rowId)
        {
            employee_type_dba = new DB_ADDR(data, 0);                  // offset to start of record
            employee_title_dba = new DB_ADDR(data,  sizeof(Int16) + sizeof(Int16) + sizeof(Int16));
            // The three addresses fill bytes 0–17, at offsets 0, 6 and 12 (3 × 2 × 2).
            description_dba = new DB_ADDR(data, (sizeof(Int16) + sizeof(Int16) + sizeof(Int16)) * 2);
            // The text fields follow without gaps: last name 18–43, first name 44–64, middle
            // initial 65–66 and employee id 67–82. The Int32 uid at 84–87 closes the 88-byte
            // record.
            last_name = Database.GetStringFromByteArrayStartingFromOffset(data, 18, 26);
            first_name = Database.GetStringFromByteArrayStartingFromOffset(data, 44, 21);
            middle_init = Database.GetStringFromByteArrayStartingFromOffset(data, 65, 2);
            employee_id = Database.GetStringFromByteArrayStartingFromOffset(data,67,16);
            employee_uid = BitConverter.ToInt32(data, 84);
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
            // The owner is read from the current record with argument 2, so this must run before
            // d_recnext moves on.
            department_dba = Database.GetOwnerObjectDbAddr(2, db.DbHandle);
        }
    }
}
