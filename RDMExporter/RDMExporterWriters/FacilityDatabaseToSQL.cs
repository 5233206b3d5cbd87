/*
 * Copies the facility records held in the static collections of RDMFacilityDb into a SQL Server
 * database, with one destination table per kind of record. WriteDataToSQL first inserts a single
 * facility_master row and reads back its identity. For each kind of record it then builds an
 * in-memory DataTable whose rows all carry that identity as FacilityID, and hands it to
 * WriteDataToDatabase. WriteDataToDatabase bulk-copies one table over a fresh connection, built
 * from the static partial connection string that WriteDataToSQL stores before any copy runs, so
 * WriteDataToSQL is the entry point. References to other records are written as their RecId, or as
 * NULL when that id is zero or below; DateTime.MinValue dates are also written as NULL.
 */
using RDMFacilityDb;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace RDMExporterWriters
{
    /// <summary>
    /// Holds no instance fields. Its only shared state is the static partial connection string,
    /// which is a single value for the whole process and is replaced on every WriteDataToSQL call.
    /// Each instance therefore uses whatever string the most recent call stored.
    /// </summary>
    public class FacilityDatabaseToSQL
    {
        /// <summary>
        /// Connection string without a catalog part; WriteDataToDatabase appends ";Initial
        /// Catalog=" and the database name to it. It starts empty and is only set inside
        /// WriteDataToSQL. A call to WriteDataToDatabase made before that gets a connection string
        /// that consists of the catalog part alone.
        /// </summary>
        public static string Fac_PartialConnectionString = "";

        /// <summary>
        /// Bulk-inserts every row of Data into SQLTable of database DBName, then empties Data. No
        /// ColumnMappings are set, so SqlBulkCopy pairs columns by position: the first DataTable
        /// column goes to the first table column, the second to the second, and so on. The column
        /// names given in the DataTable therefore do not decide where a value lands, and each
        /// caller must add its columns in the destination's order. Cells never assigned in a row
        /// stay DBNull and arrive as NULL. An empty table still opens a connection and runs a copy
        /// of zero rows.
        /// </summary>
        public static void WriteDataToDatabase(DataTable Data, String DBName, String SQLTable)
        {
            // The catalog is appended after the partial string, so a partial string "A;B" with
            // DBName "D" becomes "A;B;Initial Catalog=D". Each call gets its own connection, and
            // the using block disposes it even if the copy throws.
            using (SqlConnection con = new SqlConnection(Fac_PartialConnectionString + ";Initial Catalog=" + DBName))
            {
                try
                {
                    // Logs the destination table before the copy starts, so a later error entry in
                    // the log can be matched to the table that was being written.
                    Serilog.Log.Information("BULKCOPY :: " + SQLTable);
                    using SqlBulkCopy objbulk = new SqlBulkCopy(con);
                    // The table name is used as given. The callers pass plain names with no
                    // schema, so SQL Server resolves them against the connection's default schema
                    // in the chosen catalog.
                    objbulk.DestinationTableName = SQLTable;
                    //Inserting Bulk data into DataBase
                    con.Open();
                    // Sends every row of Data in one call. BatchSize is left at its default of
                    // zero, so the rows go to the server as a single batch.
                    objbulk.WriteToServer(Data);
                    // Explicit close before the using declarations dispose the bulk copy and the
                    // using block disposes the connection. Disposing a connection that is already
                    // closed has no further effect.
                    con.Close();

                }
                catch (Exception ex)
                {
                    // Writes only an empty console line, which separates the error from earlier
                    // console output. The message itself goes to the log on the next line.
                    Console.WriteLine();
                    // Logs only the exception message, not its stack trace, and logs it at
                    // Information level rather than an error level.
                    Serilog.Log.Information("BULKCOPY ERROR : " + ex.Message);
                    // Rethrows with the original stack intact. The caller does not catch, so the
                    // remaining tables of the export are not written and the Data.Clear below is
                    // skipped.
                    throw;
                }

            }
            // Reached only after a successful copy. It empties the caller's DataTable; in
            // WriteDataToSQL every table is disposed right after this returns.
            Data.Clear();
        }
        /// <summary>
        /// Exports one facility. DBName is used only as the name recorded in facility_master, while
        /// every table goes to the database named by the FacilityDB app setting. The tables are
        /// written in the fixed order below, each through its own WriteDataToDatabase call. No
        /// transaction spans them, so if one copy throws, the master row and the tables already
        /// copied stay in place and the later tables are not written. Whatever the static
        /// collections hold at call time is what gets written.
        /// </summary>
        public void WriteDataToSQL(String DBName, String PartialConnectionString)
        {
            // Target database for both the master insert and every bulk copy. ConfigurationManager
            // returns null when the key is missing, and the string concatenation then produces an
            // empty Initial Catalog value.
            String NewDBName = System.Configuration.ConfigurationManager.AppSettings["FacilityDB"];
            // Stored before any bulk copy runs, because WriteDataToDatabase builds its connection
            // from this static field alone.
            Fac_PartialConnectionString = PartialConnectionString;
            // Identity of the new facility_master row. Every row of every table below carries it
            // in FacilityID, and the facility table also carries it in Site_FacilityID; this is
            // what ties all exported rows to this one facility.
            int FacilityID;
            using (SqlConnection con = new SqlConnection(PartialConnectionString + ";Initial Catalog=" + NewDBName))
            {
                // Opened explicitly because ExecuteScalar needs an open connection. It is closed
                // again before the bulk copies, which open their own connections.
                con.Open();
                // Both statements run in one batch, so SCOPE_IDENTITY returns the identity created
                // by this INSERT in this scope. It does not return an identity created by a
                // trigger or by another session.
                using (SqlCommand cmd = new SqlCommand("INSERT INTO facility_master ([FacilityName]) VALUES (@FacilityName); " +
                    "SELECT SCOPE_IDENTITY()", con))
                {
                    // A null facility name is stored as an empty string rather than as NULL.
                    // AddWithValue infers the parameter type from the .NET string, so the value is
                    // sent as nvarchar.
                    cmd.Parameters.AddWithValue("@FacilityName", DBName ?? "");
                    // ExecuteScalar returns the first column of the first row, which here is the
                    // value of the SELECT. SQL Server types SCOPE_IDENTITY as numeric(38,0), so
                    // the provider returns it as a decimal, and Convert.ToInt32 turns, for
                    // example, 42m into 42.
                    FacilityID = Convert.ToInt32(cmd.ExecuteScalar());
                }
                con.Close();
            }
            // From this point DBName holds the target database name instead of the facility name.
            // Every WriteDataToDatabase call below therefore writes into the FacilityDB database,
            // the same one that received the master row.
            DBName = NewDBName;
            // Every block below follows one pattern: add columns in the destination table's column
            // order, add one row per source record, bulk-copy the table, then dispose it. The
            // using block releases the table even though WriteDataToDatabase has already cleared
            // its rows.
            using (DataTable facility_description = new DataTable())
            {
                // Every table in this method starts with FacilityID followed by the record's own
                // RecId. Because columns are mapped by position, each destination table must list
                // its columns in the same order as its block here.
                facility_description.Columns.Add("FacilityID", typeof(int));
                facility_description.Columns.Add("ID", typeof(int));
                facility_description.Columns.Add("Description", typeof(string));

                // Reads the static collection directly. An empty collection still leads to a bulk
                // copy of zero rows.
                foreach (FACILITY_DESCRIPTION fd in FACILITY_DESCRIPTIONS.descriptions)
                {
                    DataRow dr;
                    dr = facility_description.NewRow();
                    dr["FacilityID"] = FacilityID;
                    // The record's RecId is stored as ID. Later tables store the records they
                    // refer to in the same way, as the RecId taken from one of their *_dba fields.
                    dr["ID"] = fd.recAddr.RecId;
                    dr["Description"] = fd.description;
                    facility_description.Rows.Add(dr);
                }
                // Descriptions are the first bulk copy. If this copy throws, only the
                // facility_master row has been written.
                WriteDataToDatabase(facility_description, DBName, "facility_description");
            }

            // Facility settings table with 29 columns. Their order must match the facility table
            // exactly, because no column mappings are set.
            using (DataTable facility = new DataTable())
            {
                facility.Columns.Add("FacilityID", typeof(int));
                facility.Columns.Add("ID", typeof(int));
                facility.Columns.Add("Site_FacilityID", typeof(int));
                facility.Columns.Add("DescriptionID", typeof(int));
                facility.Columns.Add("BackupRetention", typeof(int));
                facility.Columns.Add("BackupFrequency", typeof(int));
                facility.Columns.Add("BuildingDefault", typeof(int));
                facility.Columns.Add("CabinetDefault", typeof(int));
                facility.Columns.Add("CoreDefault", typeof(int));
                facility.Columns.Add("CoremarkDefault", typeof(int));
                facility.Columns.Add("DepartmentDefault", typeof(int));
                facility.Columns.Add("DisplacedDefault", typeof(int));
                facility.Columns.Add("DoorDefault", typeof(int));
                facility.Columns.Add("EmployeeDefault", typeof(int));
                facility.Columns.Add("FacilityDefault", typeof(int));
                facility.Columns.Add("HookDefault", typeof(int));
                facility.Columns.Add("KeyDefault", typeof(int));
                facility.Columns.Add("KeymarkDefault", typeof(int));
                facility.Columns.Add("KeyringDefault", typeof(int));
                facility.Columns.Add("LockDefault", typeof(int));
                facility.Columns.Add("MasterkeyDefault", typeof(int));
                facility.Columns.Add("ProductDefault", typeof(int));
                facility.Columns.Add("ReportDefault", typeof(int));
                facility.Columns.Add("SiteDefault", typeof(int));
                facility.Columns.Add("UnassignedDefault", typeof(int));
                facility.Columns.Add("UserDefault", typeof(int));
                facility.Columns.Add("KeySerial", typeof(int));
                facility.Columns.Add("CoreSerial", typeof(int));
                facility.Columns.Add("LockSerial", typeof(int));

                // One row per FACILITY record. Site_FacilityID repeats the master identity, so for
                // a master id of 42 both FacilityID and Site_FacilityID hold 42.
                foreach (FACILITY r in FACILITIES.facilities)
                {
                    DataRow dr;
                    dr = facility.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["Site_FacilityID"] = FacilityID;
                    // A RecId of zero or below means there is no description: the cell stays
                    // DBNull and the column gets NULL. A RecId of 7 writes 7. Every "RecId > 0"
                    // test in this method follows the same rule.
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    // The retention, frequency, default and serial fields are copied without any
                    // check, so a zero value stays 0 rather than becoming NULL.
                    dr["BackupRetention"] = r.backup_retention;
                    dr["BackupFrequency"] = r.backup_frequency;
                    dr["BuildingDefault"] = r.building_default;
                    dr["CabinetDefault"] = r.cabinet_default;
                    dr["CoreDefault"] = r.core_default;
                    dr["CoremarkDefault"] = r.coremark_default;
                    dr["DepartmentDefault"] = r.department_default;
                    dr["DisplacedDefault"] = r.displaced_default;
                    dr["DoorDefault"] = r.door_default;
                    dr["EmployeeDefault"] = r.employee_default;
                    dr["FacilityDefault"] = r.facility_default;
                    dr["HookDefault"] = r.hook_default;
                    dr["KeyDefault"] = r.key_default;
                    dr["KeymarkDefault"] = r.keymark_default;
                    dr["KeyringDefault"] = r.keyring_default;
                    dr["LockDefault"] = r.lock_default;
                    dr["MasterkeyDefault"] = r.masterkey_default;
                    dr["ProductDefault"] = r.product_default;
                    dr["ReportDefault"] = r.report_default;
                    dr["SiteDefault"] = r.site_default;
                    dr["UnassignedDefault"] = r.unassigned_default;
                    dr["UserDefault"] = r.user_default;
                    dr["KeySerial"] = r.key_serial;
                    dr["CoreSerial"] = r.core_serial;
                    dr["LockSerial"] = r.lock_serial;
                    facility.Rows.Add(dr);
                }

                // Unlike the note blocks, this writes one row per facility record, so ID is unique
                // here as long as the RecIds in the collection are unique.
                WriteDataToDatabase(facility, DBName, "facility");
            }


            // Zone names. The string passed to WriteDataToDatabase, facility_zones, decides the
            // destination table; the variable name plays no part in that.
            using (DataTable facility_zone = new DataTable())
            {
                facility_zone.Columns.Add("FacilityID", typeof(int));
                facility_zone.Columns.Add("ID", typeof(int));
                facility_zone.Columns.Add("FacilityZoneName", typeof(string));
                foreach (FACILITY_ZONE r in FACILITY_ZONES.facility_zones)
                {
                    DataRow dr;
                    dr = facility_zone.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["FacilityZoneName"] = r.facility_zone_name;
                    facility_zone.Rows.Add(dr);
                }
                WriteDataToDatabase(facility_zone, DBName, "facility_zones");
            }

            // Facility notes, built from the same FACILITIES collection as the facility table but
            // flattened to one row per note string.
            using (DataTable facility_note = new DataTable())
            {
                facility_note.Columns.Add("FacilityID", typeof(int));
                facility_note.Columns.Add("ID", typeof(int));
                facility_note.Columns.Add("Note", typeof(string));


                // A facility with RecId 5 and notes "a" and "b" yields two rows, (42, 5, "a") and
                // (42, 5, "b"), so ID repeats within this table. A record whose notes list is
                // empty adds no rows.
                foreach (FACILITY r in FACILITIES.facilities)
                {
                    foreach (String y in r.notes)
                    {
                        DataRow dr3;
                        dr3 = facility_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["Note"] = y;
                        facility_note.Rows.Add(dr3);

                    }
                }
                WriteDataToDatabase(facility_note, DBName, "facility_notes");
            }
            // Buildings. Both the zone reference and the description reference are optional; the
            // building name is always written.
            using (DataTable building = new DataTable())
            {
                building.Columns.Add("FacilityID", typeof(int));
                building.Columns.Add("ID", typeof(int));
                building.Columns.Add("FacilityZoneID", typeof(int));
                building.Columns.Add("DescriptionID", typeof(int));
                building.Columns.Add("BuildingName", typeof(string));

                foreach (BUILDING r in BUILDINGS.buildings)
                {
                    DataRow dr;
                    dr = building.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    // The zone reference becomes NULL for a RecId of zero or below; otherwise it
                    // holds the zone record's RecId, which is the same value the facility_zones
                    // table stored as ID.
                    if (r.facility_zone_dba.RecId > 0)
                        dr["FacilityZoneID"] = r.facility_zone_dba.RecId;
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    dr["BuildingName"] = r.building_name;
                    building.Rows.Add(dr);
                }
                WriteDataToDatabase(building, DBName, "buildings");
            }

            // Building notes, one row per note, keyed by the building's RecId in the same way as
            // the facility notes.
            using (DataTable building_note = new DataTable())
            {
                building_note.Columns.Add("FacilityID", typeof(int));
                building_note.Columns.Add("ID", typeof(int));
                building_note.Columns.Add("Note", typeof(string));

                foreach (BUILDING r in BUILDINGS.buildings)
                {
                    foreach (String y in r.notes)
                    {
                        DataRow dr3;
                        dr3 = building_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["Note"] = y;
                        building_note.Rows.Add(dr3);

                    }
                }
                WriteDataToDatabase(building_note, DBName, "building_notes");
            }

            // Departments. Here DescriptionID comes after DepartmentName, while in the buildings
            // block it comes before the name. The positional copy follows each DataTable's own
            // order, so each destination must match its own block rather than a shared layout.
            using (DataTable departments = new DataTable())
            {
                departments.Columns.Add("FacilityID", typeof(int));
                departments.Columns.Add("ID", typeof(int));
                departments.Columns.Add("DepartmentName", typeof(string));
                departments.Columns.Add("DescriptionID", typeof(int));
                foreach (DEPARTMENT r in DEPARTMENTS.departments)
                {
                    DataRow dr;
                    dr = departments.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["DepartmentName"] = r.department_name;
                    // An absent description, that is a RecId of zero or below, leaves the last
                    // column NULL.
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    departments.Rows.Add(dr);
                }
                WriteDataToDatabase(departments, DBName, "departments");
            }

            // Department notes: one row per note string, with ID repeating the department's RecId.
            using (DataTable department_note = new DataTable())
            {
                department_note.Columns.Add("FacilityID", typeof(int));
                department_note.Columns.Add("ID", typeof(int));
                department_note.Columns.Add("Note", typeof(string));


                foreach (DEPARTMENT r in DEPARTMENTS.departments)
                {
                    foreach (String y in r.notes)
                    {
                        DataRow dr3;
                        dr3 = department_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["Note"] = y;
                        department_note.Rows.Add(dr3);

                    }
                }
                WriteDataToDatabase(department_note, DBName, "department_notes");
            }

            // Employees, with 11 columns. The reference columns come first, then the name and id
            // strings, then the department reference and the uid.
            using (DataTable employee = new DataTable())
            {
                employee.Columns.Add("FacilityID", typeof(int));
                employee.Columns.Add("ID", typeof(int));
                employee.Columns.Add("EmployeeTypeID", typeof(int));
                employee.Columns.Add("EmployeeTitleID", typeof(int));
                employee.Columns.Add("DescriptionID", typeof(int));
                employee.Columns.Add("LastName", typeof(string));
                employee.Columns.Add("FirstName", typeof(string));
                employee.Columns.Add("MiddleInit", typeof(string));
                employee.Columns.Add("EmployeeID", typeof(string));
                employee.Columns.Add("DepartmentID", typeof(int));
                employee.Columns.Add("EmployeeUID", typeof(int));

                foreach (EMPLOYEE r in EMPLOYEES.employees)
                {
                    DataRow dr;
                    dr = employee.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    // Type, title, description and department references each pass the same "RecId
                    // > 0" test on their own, so any combination of them can be NULL in a single
                    // row.
                    if (r.employee_type_dba.RecId > 0)
                        dr["EmployeeTypeID"] = r.employee_type_dba.RecId;
                    if (r.employee_title_dba.RecId > 0)
                        dr["EmployeeTitleID"] = r.employee_title_dba.RecId;
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    // The name, middle initial and employee id strings are written as they come
                    // from the record, with no check.
                    dr["LastName"] = r.last_name;
                    dr["FirstName"] = r.first_name;
                    dr["MiddleInit"] = r.middle_init;
                    dr["EmployeeID"] = r.employee_id;
                    if (r.department_dba.RecId > 0)
                        dr["DepartmentID"] = r.department_dba.RecId;
                    // EmployeeUID is written only when it is positive, so an employee whose uid is
                    // 0 gets NULL rather than 0.
                    if (r.employee_uid > 0)
                        dr["EmployeeUID"] = r.employee_uid;
                    employee.Rows.Add(dr);
                }
                WriteDataToDatabase(employee, DBName, "employees");
            }
            // Employee notes, one row per note, keyed by the employee's RecId.
            using (DataTable employee_note = new DataTable())
            {
                employee_note.Columns.Add("FacilityID", typeof(int));
                employee_note.Columns.Add("ID", typeof(int));
                employee_note.Columns.Add("Note", typeof(string));


                foreach (EMPLOYEE r in EMPLOYEES.employees)
                {
                    foreach (String y in r.notes)
                    {
                        DataRow dr3;
                        dr3 = employee_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["Note"] = y;
                        employee_note.Rows.Add(dr3);

                    }
                }
                WriteDataToDatabase(employee_note, DBName, "employee_notes");
            }
            // Employee type lookup: one row per type, holding its RecId and name.
            using (DataTable employee_type = new DataTable())
            {
                employee_type.Columns.Add("FacilityID", typeof(int));
                employee_type.Columns.Add("ID", typeof(int));
                employee_type.Columns.Add("EmployeeTypeName", typeof(string));
                foreach (EMPLOYEE_TYPE r in EMPLOYEE_TYPES.types)
                {
                    DataRow dr;
                    dr = employee_type.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["EmployeeTypeName"] = r.employee_type_name;
                    employee_type.Rows.Add(dr);
                }
                WriteDataToDatabase(employee_type, DBName, "employee_types");
            }
            // Employee title lookup, with the same shape as the type lookup.
            using (DataTable employee_title = new DataTable())
            {
                employee_title.Columns.Add("FacilityID", typeof(int));
                employee_title.Columns.Add("ID", typeof(int));
                employee_title.Columns.Add("EmployeeTitleName", typeof(string));
                foreach (EMPLOYEE_TITLE r in EMPLOYEE_TITLES.titles)
                {
                    DataRow dr;
                    dr = employee_title.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["EmployeeTitleName"] = r.employee_title_name;
                    employee_title.Rows.Add(dr);
                }
                WriteDataToDatabase(employee_title, DBName, "employee_titles");
            }

            // Deleted employees. The columns ending in Del hold the values taken from the deleted
            // record. DepartmentID and EmployeeUID come last, after the deletion date, and the
            // destination table must follow this order.
            using (DataTable employee_deleted = new DataTable())
            {
                employee_deleted.Columns.Add("FacilityID", typeof(int));
                employee_deleted.Columns.Add("ID", typeof(int));
                employee_deleted.Columns.Add("EmployeeTypeIDDel", typeof(int));
                employee_deleted.Columns.Add("EmployeeTitleIDDel", typeof(int));
                employee_deleted.Columns.Add("DescriptionIDDel", typeof(int));
                employee_deleted.Columns.Add("LastNameDel", typeof(string));
                employee_deleted.Columns.Add("FirstNameDel", typeof(string));
                employee_deleted.Columns.Add("MiddleInitDel", typeof(string));
                employee_deleted.Columns.Add("EmployeeIDDel", typeof(string));
                employee_deleted.Columns.Add("EmployeeUIDDel", typeof(int));
                employee_deleted.Columns.Add("EmployeeDeletedDate", typeof(DateTime));
                employee_deleted.Columns.Add("DepartmentID", typeof(int));
                employee_deleted.Columns.Add("EmployeeUID", typeof(int));

                foreach (EMPLOYEE_DELETED r in EMPLOYEES_DELETED.employees)
                {
                    DataRow dr;
                    dr = employee_deleted.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    // The type, title and description references of the deleted record use the
                    // usual rule: NULL when the RecId is zero or below.
                    if (r.employee_type_dba_del.RecId > 0)
                        dr["EmployeeTypeIDDel"] = r.employee_type_dba_del.RecId;
                    if (r.employee_title_dba_del.RecId > 0)
                        dr["EmployeeTitleIDDel"] = r.employee_title_dba_del.RecId;
                    if (r.description_dba_del.RecId > 0)
                        dr["DescriptionIDDel"] = r.description_dba_del.RecId;
                    dr["LastNameDel"] = r.last_name_del;
                    dr["FirstNameDel"] = r.first_name_del;
                    dr["MiddleInitDel"] = r.middle_init_del;
                    dr["EmployeeIDDel"] = r.employee_id_del;
                    // employee_uid_del is written unconditionally into EmployeeUIDDel, so a value
                    // of 0 stays 0 in this column.
                    dr["EmployeeUIDDel"] = r.employee_uid_del;
                    // DateTime.MinValue marks a missing deletion date; such rows get NULL instead
                    // of the MinValue itself.
                    if (r.employee_deleted_date != DateTime.MinValue)
                        dr["EmployeeDeletedDate"] = r.employee_deleted_date;
                    if (r.department_dba.RecId > 0)
                        dr["DepartmentID"] = r.department_dba.RecId;
                    // The same uid is written a second time into EmployeeUID, but only when it is
                    // positive. A uid of 0 gives EmployeeUIDDel 0 and EmployeeUID NULL, while 12
                    // gives 12 in both columns.
                    if (r.employee_uid_del > 0)
                        dr["EmployeeUID"] = r.employee_uid_del;
                    employee_deleted.Rows.Add(dr);
                }
                WriteDataToDatabase(employee_deleted, DBName, "employees_deleted");
            }
            // Key systems. The keyway and GmMasterKeyID references are optional; the name, the
            // three index fields and the key stamp are written as they are.
            using (DataTable best_system = new DataTable())
            {
                best_system.Columns.Add("FacilityID", typeof(int));
                best_system.Columns.Add("ID", typeof(int));
                best_system.Columns.Add("KeywayID", typeof(int));
                best_system.Columns.Add("GmMasterKeyID", typeof(int));
                best_system.Columns.Add("SystemName", typeof(string));
                best_system.Columns.Add("SystemTypeIx", typeof(int));
                best_system.Columns.Add("PinSizeIx", typeof(int));
                best_system.Columns.Add("MarkIx", typeof(int));
                best_system.Columns.Add("KeyStamp", typeof(string));

                foreach (BEST_SYSTEM r in BEST_SYSTEMS.best_systems)
                {
                    DataRow dr;
                    dr = best_system.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.keyway_dba.RecId > 0)
                        dr["KeywayID"] = r.keyway_dba.RecId;
                    if (r.gm_masterkey_dba.RecId > 0)
                        dr["GmMasterKeyID"] = r.gm_masterkey_dba.RecId;
                    dr["SystemName"] = r.system_name;
                    // The index fields are copied without checks, so a value of 0 stays 0.
                    dr["SystemTypeIx"] = r.system_type_ix;
                    dr["PinSizeIx"] = r.pin_size_ix;
                    dr["MarkIx"] = r.mark_ix;
                    dr["KeyStamp"] = r.keystamp;
                    best_system.Rows.Add(dr);
                }
                WriteDataToDatabase(best_system, DBName, "best_system");
            }

            // Keymark selections: two optional references per record. The column name
            // SelOperKeyIDID is used exactly as it appears, and only its position matters to the
            // copy.
            using (DataTable keymark_sel = new DataTable())
            {
                keymark_sel.Columns.Add("FacilityID", typeof(int));
                keymark_sel.Columns.Add("ID", typeof(int));
                keymark_sel.Columns.Add("SelMasterKeyID", typeof(int));
                keymark_sel.Columns.Add("SelOperKeyIDID", typeof(int));
                foreach (KEYMARK_SEL r in KEYMARK_SELS.keymark_sels)
                {
                    DataRow dr;
                    dr = keymark_sel.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.sel_masterkey_dba.RecId > 0)
                        dr["SelMasterKeyID"] = r.sel_masterkey_dba.RecId;
                    if (r.sel_operkey_dba.RecId > 0)
                        dr["SelOperKeyIDID"] = r.sel_operkey_dba.RecId;
                    keymark_sel.Rows.Add(dr);
                }
                // Each row holds the selection's own RecId plus up to two referenced RecIds; a row
                // whose references are both zero still gets written, with two NULL columns.
                WriteDataToDatabase(keymark_sel, DBName, "keymark_sel");
            }

            // Keys, with 14 columns. Four references are optional, and the date is NULL when it
            // equals DateTime.MinValue.
            using (DataTable best_key = new DataTable())
            {
                best_key.Columns.Add("FacilityID", typeof(int));
                best_key.Columns.Add("ID", typeof(int));
                best_key.Columns.Add("KeymarkID", typeof(int));
                best_key.Columns.Add("KeyDispositonID", typeof(int));
                best_key.Columns.Add("KeyProductID", typeof(int));
                best_key.Columns.Add("DescriptionID", typeof(int));
                best_key.Columns.Add("KeySerialNo", typeof(string));
                best_key.Columns.Add("KeySerialize", typeof(int));
                best_key.Columns.Add("KeyUID", typeof(int));
                best_key.Columns.Add("KeyDispositionUID", typeof(int));
                best_key.Columns.Add("KeyDispositionTypeID", typeof(int));
                best_key.Columns.Add("KeyOosDate", typeof(DateTime));
                best_key.Columns.Add("KeyFinalDispUID", typeof(int));
                best_key.Columns.Add("KeyFinalDispTypeID", typeof(int));

                foreach (BEST_KEY r in BEST_KEYS.best_keys)
                {
                    DataRow dr;
                    dr = best_key.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.keymark_dba.RecId > 0)
                        dr["KeymarkID"] = r.keymark_dba.RecId;
                    if (r.key_disposition_dba.RecId > 0)
                        dr["KeyDispositonID"] = r.key_disposition_dba.RecId;
                    if (r.key_product_dba.RecId > 0)
                        dr["KeyProductID"] = r.key_product_dba.RecId;
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    // The serial, uid and disposition fields below are written without the "> 0"
                    // test, so zeros stay zeros here. The cores and locks blocks instead turn the
                    // same kinds of fields into NULL when they are zero.
                    dr["KeySerialNo"] = r.key_serialno;
                    dr["KeySerialize"] = r.key_serialize;
                    dr["KeyUID"] = r.key_uid;
                    dr["KeyDispositionUID"] = r.key_disposition_uid;
                    dr["KeyDispositionTypeID"] = r.key_disposition_type;
                    // A key_oos_date equal to DateTime.MinValue means no date, and the column gets
                    // NULL.
                    if (r.key_oos_date != DateTime.MinValue)
                        dr["KeyOosDate"] = r.key_oos_date;
                    dr["KeyFinalDispUID"] = r.key_final_disp_uid;
                    dr["KeyFinalDispTypeID"] = r.key_final_disp_type;
                    best_key.Rows.Add(dr);
                }
                WriteDataToDatabase(best_key, DBName, "best_key");
            }

            // Key notes, one row per note string. The note column is named in lower case, but the
            // copy maps columns by position, so the case has no effect.
            using (DataTable best_key_note = new DataTable())
            {
                best_key_note.Columns.Add("FacilityID", typeof(int));
                best_key_note.Columns.Add("ID", typeof(int));
                best_key_note.Columns.Add("note", typeof(string));
                foreach (BEST_KEY r in BEST_KEYS.best_keys)
                {
                    foreach (string note in r.notes)
                    {
                        DataRow dr;
                        dr = best_key_note.NewRow();
                        dr["FacilityID"] = FacilityID;
                        dr["ID"] = r.recAddr.RecId;
                        dr["note"] = note;
                        best_key_note.Rows.Add(dr);
                    }
                }
                WriteDataToDatabase(best_key_note, DBName, "best_key_notes");
            }

            // Control keys: two optional keymark references per record, each written as the
            // referenced RecId or as NULL.
            using (DataTable control_key = new DataTable())
            {
                control_key.Columns.Add("FacilityID", typeof(int));
                control_key.Columns.Add("ID", typeof(int));
                control_key.Columns.Add("ControlKeymarkID", typeof(int));
                control_key.Columns.Add("SeriesKeymarkID", typeof(int));
                foreach (CONTROL_KEY r in CONTROL_KEYS.control_keys)
                {
                    DataRow dr;
                    dr = control_key.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.control_keymark_dba.RecId > 0)
                        dr["ControlKeymarkID"] = r.control_keymark_dba.RecId;
                    if (r.series_keymark_dba.RecId > 0)
                        dr["SeriesKeymarkID"] = r.series_keymark_dba.RecId;
                    control_key.Rows.Add(dr);
                }
                WriteDataToDatabase(control_key, DBName, "control_key");
            }

            // Coremark selections: two optional core references per record. Rows built from
            // COREMARK_SELS are written to the table named control_sel.
            using (DataTable coremark_sel = new DataTable())
            {
                coremark_sel.Columns.Add("FacilityID", typeof(int));
                coremark_sel.Columns.Add("ID", typeof(int));
                coremark_sel.Columns.Add("SelMasterCoreID", typeof(int));
                coremark_sel.Columns.Add("SelOperCoreID", typeof(int));

                foreach (COREMARK_SEL r in COREMARK_SELS.coremark_sels)
                {
                    DataRow dr;
                    dr = coremark_sel.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.sel_mastercore_dba.RecId > 0)
                        dr["SelMasterCoreID"] = r.sel_mastercore_dba.RecId;
                    if (r.sel_opercore_dba.RecId > 0)
                        dr["SelOperCoreID"] = r.sel_opercore_dba.RecId;
                    coremark_sel.Rows.Add(dr);
                }
                WriteDataToDatabase(coremark_sel, DBName, "control_sel");
            }

            // Keyway lookup: one row per keyway, holding its RecId and name.
            using (DataTable keyways = new DataTable())
            {
                keyways.Columns.Add("FacilityID", typeof(int));
                keyways.Columns.Add("ID", typeof(int));
                keyways.Columns.Add("KeywayName", typeof(string));

                foreach (KEYWAY r in KEYWAYS.keyways)
                {
                    DataRow dr;
                    dr = keyways.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["KeywayName"] = r.keyway_name;
                    keyways.Rows.Add(dr);
                }

                WriteDataToDatabase(keyways, DBName, "keyways");
            }
            // Cores, with 13 columns. The three references pass the usual "RecId > 0" test.
            using (DataTable core = new DataTable())
            {
                core.Columns.Add("FacilityID", typeof(int));
                core.Columns.Add("ID", typeof(int));
                core.Columns.Add("CoremarkID", typeof(int));
                core.Columns.Add("DispositionID", typeof(int));
                core.Columns.Add("ProductID", typeof(int));
                core.Columns.Add("CoreSerialNo", typeof(string));
                core.Columns.Add("CoreSerialize", typeof(int));
                core.Columns.Add("CoreUID", typeof(int));
                core.Columns.Add("CoreDispositionUID", typeof(int));
                core.Columns.Add("CoreDispositionTypeID", typeof(int));
                core.Columns.Add("CoreOosDate", typeof(DateTime));
                core.Columns.Add("CoreFinalDispUID", typeof(int));
                core.Columns.Add("CoreFinalDispTypeID", typeof(int));
                foreach (CORE r in CORES.cores)
                {
                    DataRow dr;
                    dr = core.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.coremark_dba.RecId > 0)
                        dr["CoremarkID"] = r.coremark_dba.RecId;
                    if (r.core_disposition_dba.RecId > 0)
                        dr["DispositionID"] = r.core_disposition_dba.RecId;
                    if (r.core_product_dba.RecId > 0)
                        dr["ProductID"] = r.core_product_dba.RecId;
                    // The serial number, the serialize flag and CoreUID are written without any
                    // check.
                    dr["CoreSerialNo"] = r.core_serialno;
                    dr["CoreSerialize"] = r.core_serialize;
                    dr["CoreUID"] = r.core_uid;
                    // The disposition uid and type and the final disposition uid and type are
                    // written only when they are above zero. A value of 0 therefore becomes NULL,
                    // whereas the key table keeps the same kind of value as 0.
                    if (r.core_disposition_uid > 0)
                        dr["CoreDispositionUID"] = r.core_disposition_uid;
                    if (r.core_disposition_type > 0)
                        dr["CoreDispositionTypeID"] = r.core_disposition_type;
                    // A core_oos_date equal to DateTime.MinValue means no date and gives NULL.
                    if (r.core_oos_date != DateTime.MinValue)
                        dr["CoreOosDate"] = r.core_oos_date;
                    if (r.core_final_disp_uid > 0)
                        dr["CoreFinalDispUID"] = r.core_final_disp_uid;
                    if (r.core_final_disp_type > 0)
                        dr["CoreFinalDispTypeID"] = r.core_final_disp_type;
                    core.Rows.Add(dr);
                }
                WriteDataToDatabase(core, DBName, "cores");
            }

            // Core notes, one row per note string, keyed by the core's RecId.
            using (DataTable core_note = new DataTable())
            {
                core_note.Columns.Add("FacilityID", typeof(int));
                core_note.Columns.Add("ID", typeof(int));
                core_note.Columns.Add("Note", typeof(string));


                foreach (CORE r in CORES.cores)
                {
                    foreach (String x in r.notes)
                    {
                        DataRow dr3;
                        dr3 = core_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["Note"] = x;
                        core_note.Rows.Add(dr3);

                    }
                }
                WriteDataToDatabase(core_note, DBName, "core_notes");
            }

            // Keyrings. The description and disposition references are optional. The keyring id,
            // the uid and the disposition uid and type are written as they are. The column name
            // DispostionUID is used as it stands, since only its position matters.
            using (DataTable keyrings = new DataTable())
            {
                keyrings.Columns.Add("FacilityID", typeof(int));
                keyrings.Columns.Add("ID", typeof(int));
                keyrings.Columns.Add("DescriptionID", typeof(int));
                keyrings.Columns.Add("DispositionID", typeof(int));
                keyrings.Columns.Add("KeyringID", typeof(string));
                keyrings.Columns.Add("KeyringUID", typeof(int));
                keyrings.Columns.Add("DispostionUID", typeof(int));
                keyrings.Columns.Add("DispositionType", typeof(int));
                keyrings.Columns.Add("KeyringOosDate", typeof(System.DateTime));

                foreach (KEYRING r in KEYRINGS.keyRings)
                {
                    DataRow dr;
                    dr = keyrings.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    if (r.keyring_disposition_dba.RecId > 0)
                        dr["DispositionID"] = r.keyring_disposition_dba.RecId;
                    dr["KeyringID"] = r.keyring_id;
                    dr["KeyringUID"] = r.keyring_uid;
                    dr["DispostionUID"] = r.keyring_disposition_uid;
                    dr["DispositionType"] = r.keyring_disposition_type;
                    // A keyring_oos_date equal to DateTime.MinValue gives NULL; any other date is
                    // written unchanged.
                    if (r.keyring_oos_date != System.DateTime.MinValue)
                        dr["KeyringOosDate"] = r.keyring_oos_date;
                    keyrings.Rows.Add(dr);
                }
                WriteDataToDatabase(keyrings, DBName, "keyrings");
            }
            // Keyring notes, one row per note string.
            using (DataTable keyring_note = new DataTable())
            {
                keyring_note.Columns.Add("FacilityID", typeof(int));
                keyring_note.Columns.Add("ID", typeof(int));
                keyring_note.Columns.Add("Note", typeof(string));


                foreach (KEYRING r in KEYRINGS.keyRings)
                {
                    foreach (String x in r.notes)
                    {
                        DataRow dr3;
                        dr3 = keyring_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["Note"] = x;
                        keyring_note.Rows.Add(dr3);

                    }
                }
                WriteDataToDatabase(keyring_note, DBName, "keyring_notes");
            }
            // Locks. The description, disposition and product references are optional, and
            // lock_uid comes last in the column order.
            using (DataTable best_locks = new DataTable())
            {
                best_locks.Columns.Add("FacilityID", typeof(int));
                best_locks.Columns.Add("ID", typeof(int));
                best_locks.Columns.Add("DescriptionID", typeof(int));
                best_locks.Columns.Add("DispositionID", typeof(int));
                best_locks.Columns.Add("ProductID", typeof(int));
                best_locks.Columns.Add("LockSerialNo", typeof(string));
                best_locks.Columns.Add("LockSerialize", typeof(int));
                best_locks.Columns.Add("DispositionUID", typeof(int));
                best_locks.Columns.Add("DispositionTypeID", typeof(int));
                best_locks.Columns.Add("OosDate", typeof(DateTime));
                best_locks.Columns.Add("lock_uid", typeof(int));

                foreach (BEST_LOCK r in BEST_LOCKS.best_locks)
                {
                    DataRow dr;
                    dr = best_locks.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    if (r.lock_disposition_dba.RecId > 0)
                        dr["DispositionID"] = r.lock_disposition_dba.RecId;
                    if (r.lock_product_dba.RecId > 0)
                        dr["ProductID"] = r.lock_product_dba.RecId;
                    dr["LockSerialNo"] = r.lock_serialno;
                    dr["LockSerialize"] = r.lock_serialize;
                    // The disposition uid and type, the date and lock_uid follow the same pattern
                    // as the cores block: zero or MinValue becomes NULL.
                    if (r.lock_disposition_uid > 0)
                        dr["DispositionUID"] = r.lock_disposition_uid;
                    if (r.lock_disposition_type > 0)
                        dr["DispositionTypeID"] = r.lock_disposition_type;
                    if (r.lock_oos_date != System.DateTime.MinValue)
                        dr["OosDate"] = r.lock_oos_date;
                    if (r.lock_uid > 0)
                        dr["lock_uid"] = r.lock_uid;
                    best_locks.Rows.Add(dr);
                }
                WriteDataToDatabase(best_locks, DBName, "best_locks");
            }
            // Lock notes, one row per note string, written to best_locks_notes.
            using (DataTable best_lock_notes = new DataTable())
            {
                best_lock_notes.Columns.Add("FacilityID", typeof(int));
                best_lock_notes.Columns.Add("ID", typeof(int));
                best_lock_notes.Columns.Add("Note", typeof(string));
                foreach (BEST_LOCK r in BEST_LOCKS.best_locks)
                {
                    foreach (string note in r.notes)
                    {
                        DataRow dr;
                        dr = best_lock_notes.NewRow();
                        dr["FacilityID"] = FacilityID;
                        dr["ID"] = r.recAddr.RecId;
                        dr["Note"] = note;
                        best_lock_notes.Rows.Add(dr);
                    }
                }
                WriteDataToDatabase(best_lock_notes, DBName, "best_locks_notes");
            }
            // Doors. The description, door type and building references are optional; the door
            // number, area and door uid are always written.
            using (DataTable doors = new DataTable())
            {
                doors.Columns.Add("FacilityID", typeof(int));
                doors.Columns.Add("ID", typeof(int));
                doors.Columns.Add("DescriptionID", typeof(int));
                doors.Columns.Add("DoorTypeID", typeof(int));
                doors.Columns.Add("DoorNumber", typeof(string));
                doors.Columns.Add("Area", typeof(string));
                doors.Columns.Add("DoorUID", typeof(int));
                doors.Columns.Add("BuildingID", typeof(int));

                foreach (DOOR r in DOORS.doors)
                {
                    DataRow dr;
                    dr = doors.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    if (r.door_type_dba.RecId > 0)
                        dr["DoorTypeID"] = r.door_type_dba.RecId;
                    dr["DoorNumber"] = r.door_number;
                    dr["Area"] = r.area;
                    dr["DoorUID"] = r.door_uid;
                    // The building reference comes last, so the doors table must have BuildingID
                    // as its final column.
                    if (r.building_dba.RecId > 0)
                        dr["BuildingID"] = r.building_dba.RecId;
                    doors.Rows.Add(dr);
                }
                WriteDataToDatabase(doors, DBName, "doors");
            }
            // Door notes, one row per note string, keyed by the door's RecId.
            using (DataTable door_note = new DataTable())
            {
                door_note.Columns.Add("FacilityID", typeof(int));
                door_note.Columns.Add("ID", typeof(int));
                door_note.Columns.Add("note", typeof(string));
                foreach (DOOR r in DOORS.doors)
                {
                    foreach (string y in r.notes)
                    {
                        DataRow dr3;
                        dr3 = door_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["note"] = y;
                        door_note.Rows.Add(dr3);
                    }
                }
                WriteDataToDatabase(door_note, DBName, "door_notes");
            }
            // Door type lookup: one row per type, holding its RecId and name.
            using (DataTable door_type = new DataTable())
            {
                door_type.Columns.Add("FacilityID", typeof(int));
                door_type.Columns.Add("ID", typeof(int));
                door_type.Columns.Add("DoorTypeName", typeof(string));
                foreach (DOOR_TYPE r in DOOR_TYPES.door_types)
                {
                    DataRow dr;
                    dr = door_type.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["DoorTypeName"] = r.door_type_name;
                    door_type.Rows.Add(dr);
                }
                WriteDataToDatabase(door_type, DBName, "door_types");
            }
            // Deleted doors. The Del columns hold the deleted record's values; the deletion date
            // and BuildingID come last, in that order.
            using (DataTable doors_deleted = new DataTable())
            {
                doors_deleted.Columns.Add("FacilityID", typeof(int));
                doors_deleted.Columns.Add("ID", typeof(int));
                doors_deleted.Columns.Add("DescriptionIDDel", typeof(int));
                doors_deleted.Columns.Add("DoorTypeIDDel", typeof(int));
                doors_deleted.Columns.Add("DoorNumberDel", typeof(string));
                doors_deleted.Columns.Add("AreaDel", typeof(string));
                doors_deleted.Columns.Add("DoorUIDDel", typeof(int));
                doors_deleted.Columns.Add("DoorDeletedDate", typeof(DateTime));
                doors_deleted.Columns.Add("BuildingID", typeof(int));

                foreach (DOOR_DELETED r in DOORS_DELETED.doors)
                {
                    DataRow dr;
                    dr = doors_deleted.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.description_dba_del.RecId > 0)
                        dr["DescriptionIDDel"] = r.description_dba_del.RecId;
                    if (r.door_type_dba_del.RecId > 0)
                        dr["DoorTypeIDDel"] = r.door_type_dba_del.RecId;
                    dr["DoorNumberDel"] = r.door_number_del;
                    dr["AreaDel"] = r.area_del;
                    dr["DoorUIDDel"] = r.door_uid_del;
                    // A door_deleted_date equal to DateTime.MinValue means no date and gives NULL.
                    // Unlike the deleted hooks block, the source value here is already a DateTime.
                    if (r.door_deleted_date != System.DateTime.MinValue)
                        dr["DoorDeletedDate"] = r.door_deleted_date;
                    if (r.building_dba.RecId > 0)
                        dr["BuildingID"] = r.building_dba.RecId;
                    doors_deleted.Rows.Add(dr);
                }
                WriteDataToDatabase(doors_deleted, DBName, "doors_deleted");
            }
            // Facility products: one row per product, holding its RecId and name.
            using (DataTable facility_product = new DataTable())
            {
                facility_product.Columns.Add("FacilityID", typeof(int));
                facility_product.Columns.Add("ID", typeof(int));
                facility_product.Columns.Add("ProductName", typeof(string));
                foreach (FACILITY_PRODUCT r in FACILITY_PRODUCTS.facility_products)
                {
                    DataRow dr;
                    dr = facility_product.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["ProductName"] = r.product_name;
                    facility_product.Rows.Add(dr);
                }
                WriteDataToDatabase(facility_product, DBName, "facility_products");
            }
            // Product notes, one row per note string, keyed by the product's RecId.
            using (DataTable facility_product_note = new DataTable())
            {
                facility_product_note.Columns.Add("FacilityID", typeof(int));
                facility_product_note.Columns.Add("ID", typeof(int));
                facility_product_note.Columns.Add("note", typeof(string));
                foreach (FACILITY_PRODUCT r in FACILITY_PRODUCTS.facility_products)
                {
                    foreach (string y in r.notes)
                    {
                        DataRow dr3;
                        dr3 = facility_product_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["note"] = y;
                        facility_product_note.Rows.Add(dr3);
                    }
                }
                WriteDataToDatabase(facility_product_note, DBName, "facility_product_notes");
            }
            // Facility users: one row per user login, keyed by the user record's RecId.
            using (DataTable facility_user = new DataTable())
            {
                facility_user.Columns.Add("FacilityID", typeof(int));
                facility_user.Columns.Add("ID", typeof(int));
                facility_user.Columns.Add("UserLogin", typeof(string));
                foreach (FACILITY_USER r in FACILITY_USERS.facility_users)
                {
                    DataRow dr;
                    dr = facility_user.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["UserLogin"] = r.user_login;
                    facility_user.Rows.Add(dr);
                }
                WriteDataToDatabase(facility_user, DBName, "facility_users");
            }
            // Lost items carry only their own RecId and an optional description reference. The
            // stolen, destroyed and unassigned blocks that follow have the same three-column
            // shape.
            using (DataTable losts = new DataTable())
            {
                losts.Columns.Add("FacilityID", typeof(int));
                losts.Columns.Add("ID", typeof(int));
                losts.Columns.Add("DescriptionID", typeof(int));
                foreach (LOST r in LOSTS.losts)
                {
                    DataRow dr;
                    dr = losts.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    losts.Rows.Add(dr);
                }
                WriteDataToDatabase(losts, DBName, "losts");
            }
            // Stolen items: the same shape and NULL rule as the lost items.
            using (DataTable stolens = new DataTable())
            {
                stolens.Columns.Add("FacilityID", typeof(int));
                stolens.Columns.Add("ID", typeof(int));
                stolens.Columns.Add("DescriptionID", typeof(int));
                foreach (STOLEN r in STOLENS.stolens)
                {
                    DataRow dr;
                    dr = stolens.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    stolens.Rows.Add(dr);
                }
                WriteDataToDatabase(stolens, DBName, "stolens");
            }
            // Destroyed items: the same shape and NULL rule as the lost items.
            using (DataTable destroyeds = new DataTable())
            {
                destroyeds.Columns.Add("FacilityID", typeof(int));
                destroyeds.Columns.Add("ID", typeof(int));
                destroyeds.Columns.Add("DescriptionID", typeof(int));
                foreach (DESTROYED r in DESTROYEDS.destroyeds)
                {
                    DataRow dr;
                    dr = destroyeds.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    destroyeds.Rows.Add(dr);
                }
                WriteDataToDatabase(destroyeds, DBName, "destroyeds");
            }
            // Unassigned items: the same shape as the lost items, written to the table named
            // unassigned.
            using (DataTable unassigneds = new DataTable())
            {
                unassigneds.Columns.Add("FacilityID", typeof(int));
                unassigneds.Columns.Add("ID", typeof(int));
                unassigneds.Columns.Add("DescriptionID", typeof(int));
                foreach (UNASSIGNED r in UNASSIGNEDS.unassigneds)
                {
                    DataRow dr;
                    dr = unassigneds.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    unassigneds.Rows.Add(dr);
                }
                WriteDataToDatabase(unassigneds, DBName, "unassigned");
            }
            // History records, with 13 columns: three optional references, three optional dates, a
            // comment and four parent fields.
            using (DataTable history_recs = new DataTable())
            {
                history_recs.Columns.Add("FacilityID", typeof(int));
                history_recs.Columns.Add("ID", typeof(int));
                history_recs.Columns.Add("ItemID", typeof(int));
                history_recs.Columns.Add("ToID", typeof(int));
                history_recs.Columns.Add("UserID", typeof(int));
                history_recs.Columns.Add("DatetimeWhen", typeof(DateTime));
                history_recs.Columns.Add("DateReturn", typeof(DateTime));
                history_recs.Columns.Add("DateDue", typeof(DateTime));
                history_recs.Columns.Add("Comment", typeof(string));
                history_recs.Columns.Add("ItemParentID", typeof(int));
                history_recs.Columns.Add("ItemParentType", typeof(int));
                history_recs.Columns.Add("ToParentID", typeof(int));
                history_recs.Columns.Add("ToParentType", typeof(int));
                foreach (HISTORY r in HISTORY_RECS.history_recs)
                {
                    DataRow dr;
                    dr = history_recs.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    // The item, target and user references each become NULL when their RecId is
                    // zero or below.
                    if (r.item_dba.RecId > 0)
                        dr["ItemID"] = r.item_dba.RecId;
                    if (r.to_dba.RecId > 0)
                        dr["ToID"] = r.to_dba.RecId;
                    if (r.user_dba.RecId > 0)
                        dr["UserID"] = r.user_dba.RecId;
                    // Each of the three dates is tested against DateTime.MinValue on its own, so a
                    // record can have, for example, a DatetimeWhen value with DateReturn and
                    // DateDue left NULL.
                    if (r.datetime_when != System.DateTime.MinValue)
                        dr["DatetimeWhen"] = r.datetime_when;
                    if (r.date_return != System.DateTime.MinValue)
                        dr["DateReturn"] = r.date_return;
                    if (r.date_due != System.DateTime.MinValue)
                        dr["DateDue"] = r.date_due;
                    // The comment and the parent id and type fields are copied without checks, so
                    // zero parent values stay 0.
                    dr["Comment"] = r.comment;
                    dr["ItemParentID"] = r.item_parentid;
                    dr["ItemParentType"] = r.item_parenttype;
                    dr["ToParentID"] = r.to_parentid;
                    dr["ToParentType"] = r.to_parenttype;
                    history_recs.Rows.Add(dr);
                }
                WriteDataToDatabase(history_recs, DBName, "histories");
            }
            // Master keys: two optional references per record, pointing to a key system and to
            // another record through is_master_dba.
            using (DataTable masterkeys = new DataTable())
            {
                masterkeys.Columns.Add("FacilityID", typeof(int));
                masterkeys.Columns.Add("ID", typeof(int));
                masterkeys.Columns.Add("BestSystemID", typeof(int));
                masterkeys.Columns.Add("IsMasterID", typeof(int));
                foreach (MASTERKEY r in MASTERKEYS.masterkeys)
                {
                    DataRow dr;
                    dr = masterkeys.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.best_system_dba.RecId > 0)
                        dr["BestSystemID"] = r.best_system_dba.RecId;
                    if (r.is_master_dba.RecId > 0)
                        dr["IsMasterID"] = r.is_master_dba.RecId;
                    masterkeys.Rows.Add(dr);
                }
                WriteDataToDatabase(masterkeys, DBName, "masterkeys");
            }
            // These rows are built from the BEST_SYSTEMS records, so each row's ID is a key
            // system's RecId and each note is one of that system's notes. They are written to
            // masterkeys_notes.
            using (DataTable masterkey_notes = new DataTable())
            {
                masterkey_notes.Columns.Add("FacilityID", typeof(int));
                masterkey_notes.Columns.Add("ID", typeof(int));
                masterkey_notes.Columns.Add("note", typeof(string));
                foreach (BEST_SYSTEM r in BEST_SYSTEMS.best_systems)
                {
                    foreach (string note in r.notes)
                    {
                        DataRow dr;
                        dr = masterkey_notes.NewRow();
                        dr["FacilityID"] = FacilityID;
                        dr["ID"] = r.recAddr.RecId;
                        dr["note"] = note;
                        masterkey_notes.Rows.Add(dr);
                    }
                }
                WriteDataToDatabase(masterkey_notes, DBName, "masterkeys_notes");
            }
            // Keymarks. The status, system and masterkey references are optional; the keymark,
            // keycut and level index are always written.
            using (DataTable keymark = new DataTable())
            {
                keymark.Columns.Add("FacilityID", typeof(int));
                keymark.Columns.Add("ID", typeof(int));
                keymark.Columns.Add("KeymarkStatusID", typeof(int));
                keymark.Columns.Add("KeymarkSystemID", typeof(int));
                keymark.Columns.Add("Keymark", typeof(string));
                keymark.Columns.Add("Keycut", typeof(string));
                keymark.Columns.Add("LevelIx", typeof(int));
                keymark.Columns.Add("MasterkeyID", typeof(int));

                foreach (KEYMARK r in KEYMARKS.keymarks)
                {
                    DataRow dr;
                    dr = keymark.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.keymark_status_dba.RecId > 0)
                        dr["KeymarkStatusID"] = r.keymark_status_dba.RecId;
                    if (r.keymark_system_dba.RecId > 0)
                        dr["KeymarkSystemID"] = r.keymark_system_dba.RecId;
                    // The record's keymark_id fills the string column Keymark, while ID holds the
                    // record's RecId; the two are separate values.
                    dr["Keymark"] = r.keymark_id;
                    dr["Keycut"] = r.keycut;
                    dr["LevelIx"] = r.level_ix;
                    if (r.masterkey_dba.RecId > 0)
                        dr["MasterkeyID"] = r.masterkey_dba.RecId;
                    keymark.Rows.Add(dr);
                }
                WriteDataToDatabase(keymark, DBName, "keymarks");
            }
            // Keymark notes, one row per note string.
            using (DataTable keymark_note = new DataTable())
            {
                keymark_note.Columns.Add("FacilityID", typeof(int));
                keymark_note.Columns.Add("ID", typeof(int));
                keymark_note.Columns.Add("note", typeof(string));
                foreach (KEYMARK r in KEYMARKS.keymarks)
                {
                    foreach (string y in r.notes)
                    {
                        DataRow dr3;
                        dr3 = keymark_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["note"] = y;
                        keymark_note.Rows.Add(dr3);
                    }
                }
                WriteDataToDatabase(keymark_note, DBName, "keymark_notes");
            }
            // Coremarks: the mark string plus an optional keymark reference taken from
            // keymark_id_dba.
            using (DataTable coremarks = new DataTable())
            {
                coremarks.Columns.Add("FacilityID", typeof(int));
                coremarks.Columns.Add("ID", typeof(int));
                coremarks.Columns.Add("Coremark", typeof(string));
                coremarks.Columns.Add("KeymarkID", typeof(int));
                foreach (COREMARK r in COREMARKS.coremarks)
                {
                    DataRow dr;
                    dr = coremarks.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["Coremark"] = r.coremark_id;
                    if (r.keymark_id_dba.RecId > 0)
                        dr["KeymarkID"] = r.keymark_id_dba.RecId;
                    coremarks.Rows.Add(dr);
                }
                WriteDataToDatabase(coremarks, DBName, "coremarks");
            }
            // Coremark notes, one row per note string, keyed by the coremark's RecId.
            using (DataTable coremarks_note = new DataTable())
            {
                coremarks_note.Columns.Add("FacilityID", typeof(int));
                coremarks_note.Columns.Add("ID", typeof(int));
                coremarks_note.Columns.Add("note", typeof(string));
                foreach (COREMARK r in COREMARKS.coremarks)
                {
                    foreach (string y in r.notes)
                    {
                        DataRow dr3;
                        dr3 = coremarks_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["note"] = y;
                        coremarks_note.Rows.Add(dr3);
                    }
                }
                WriteDataToDatabase(coremarks_note, DBName, "coremarks_notes");
            }
            // Cabinets: an optional description reference plus the cabinet name.
            using (DataTable cabinets = new DataTable())
            {
                cabinets.Columns.Add("FacilityID", typeof(int));
                cabinets.Columns.Add("ID", typeof(int));
                cabinets.Columns.Add("DescriptionID", typeof(int));
                cabinets.Columns.Add("CabinetName", typeof(string));
                foreach (CABINET r in CABINETS.cabinets)
                {
                    DataRow dr;
                    dr = cabinets.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    if (r.description_dba.RecId > 0)
                        dr["DescriptionID"] = r.description_dba.RecId;
                    dr["CabinetName"] = r.cabinet_name;
                    cabinets.Rows.Add(dr);
                }
                WriteDataToDatabase(cabinets, DBName, "cabinets");
            }
            // Cabinet notes, one row per note string.
            using (DataTable cabinets_note = new DataTable())
            {
                cabinets_note.Columns.Add("FacilityID", typeof(int));
                cabinets_note.Columns.Add("ID", typeof(int));
                cabinets_note.Columns.Add("note", typeof(string));
                foreach (CABINET r in CABINETS.cabinets)
                {
                    foreach (string y in r.notes)
                    {
                        DataRow dr3;
                        dr3 = cabinets_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["note"] = y;
                        cabinets_note.Rows.Add(dr3);
                    }
                }
                WriteDataToDatabase(cabinets_note, DBName, "cabinets_notes");
            }
            // Hooks. The name, description and uid are always written; the cabinet reference is
            // optional and comes last.
            using (DataTable hooks = new DataTable())
            {
                hooks.Columns.Add("FacilityID", typeof(int));
                hooks.Columns.Add("ID", typeof(int));
                hooks.Columns.Add("HookName", typeof(string));
                hooks.Columns.Add("HookDescription", typeof(string));
                hooks.Columns.Add("HookUID", typeof(int));
                hooks.Columns.Add("CabinetID", typeof(int));

                foreach (HOOK r in HOOKS.hooks)
                {
                    DataRow dr;
                    dr = hooks.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["HookName"] = r.hook_name;
                    dr["HookDescription"] = r.hook_description;
                    dr["HookUID"] = r.hook_uid;

                    if (r.cabinet_dba.RecId > 0)
                        dr["CabinetID"] = r.cabinet_dba.RecId;
                    hooks.Rows.Add(dr);
                }
                WriteDataToDatabase(hooks, DBName, "hooks");
            }
            // Hook notes, one row per note string, keyed by the hook's RecId.
            using (DataTable hooks_note = new DataTable())
            {
                hooks_note.Columns.Add("FacilityID", typeof(int));
                hooks_note.Columns.Add("ID", typeof(int));
                hooks_note.Columns.Add("note", typeof(string));
                foreach (HOOK r in HOOKS.hooks)
                {
                    foreach (string y in r.notes)
                    {
                        DataRow dr3;
                        dr3 = hooks_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["note"] = y;
                        hooks_note.Rows.Add(dr3);
                    }
                }
                WriteDataToDatabase(hooks_note, DBName, "hooks_notes");
            }
            // Deleted hooks. The deletion date column is DateTime, but the source field is a
            // number converted in the loop below.
            using (DataTable hooks_deleted = new DataTable())
            {
                hooks_deleted.Columns.Add("FacilityID", typeof(int));
                hooks_deleted.Columns.Add("ID", typeof(int));
                hooks_deleted.Columns.Add("HookNameDel", typeof(string));
                hooks_deleted.Columns.Add("HookDescriptionDel", typeof(string));
                hooks_deleted.Columns.Add("HookUIDDel", typeof(int));
                hooks_deleted.Columns.Add("HookDeletedDate", typeof(DateTime));
                hooks_deleted.Columns.Add("CabinetID", typeof(int));

                foreach (HOOK_DELETED r in HOOKS_DELETED.hooks_deleted)
                {
                    DataRow dr;
                    dr = hooks_deleted.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["HookNameDel"] = r.hook_name_del;
                    dr["HookDescriptionDel"] = r.hook_description_del;
                    dr["HookUIDDel"] = r.hook_uid_del;
                    // hook_deleted_date counts seconds from 1/1/1970, and only zero is treated as
                    // missing, which gives NULL. A value of 86400 gives midnight one day after
                    // that start, 90000 gives one hour later than that, and a negative count gives
                    // a time before the start. The string "1/1/1970" reads the same whether the
                    // culture puts the month or the day first.
                    if (r.hook_deleted_date != 0)
                        dr["HookDeletedDate"] = Convert.ToDateTime("1/1/1970").AddSeconds(r.hook_deleted_date);
                    if (r.cabinet_dba.RecId > 0)
                        dr["CabinetID"] = r.cabinet_dba.RecId;
                    hooks_deleted.Rows.Add(dr);
                }
                WriteDataToDatabase(hooks_deleted, DBName, "hooks_deleted");
            }
            // Notes of deleted hooks, one row per note string, keyed by the deleted hook's RecId.
            using (DataTable hooks_deleted_note = new DataTable())
            {
                hooks_deleted_note.Columns.Add("FacilityID", typeof(int));
                hooks_deleted_note.Columns.Add("ID", typeof(int));
                hooks_deleted_note.Columns.Add("note", typeof(string));

                foreach (HOOK_DELETED r in HOOKS_DELETED.hooks_deleted)
                {
                    foreach (string y in r.notes)
                    {
                        DataRow dr3;
                        dr3 = hooks_deleted_note.NewRow();
                        dr3["FacilityID"] = FacilityID;
                        dr3["ID"] = r.recAddr.RecId;
                        dr3["note"] = y;
                        hooks_deleted_note.Rows.Add(dr3);
                    }
                }
                WriteDataToDatabase(hooks_deleted_note, DBName, "hooks_deleted_notes");
            }
            // Keymark status lookup. This is the last table written; once its copy returns, the
            // export of this facility is complete.
            using (DataTable keymark_statuses = new DataTable())
            {
                keymark_statuses.Columns.Add("FacilityID", typeof(int));
                keymark_statuses.Columns.Add("ID", typeof(int));
                keymark_statuses.Columns.Add("KeymarkStatusName", typeof(string));
                foreach (KEYMARK_STATUS r in KEYMARK_STATUSES.keymark_statuses)
                {
                    DataRow dr;
                    dr = keymark_statuses.NewRow();
                    dr["FacilityID"] = FacilityID;
                    dr["ID"] = r.recAddr.RecId;
                    dr["KeymarkStatusName"] = r.keymark_status_name;
                    keymark_statuses.Rows.Add(dr);
                }
                WriteDataToDatabase(keymark_statuses, DBName, "keymark_statuses");
            }
        }
    }
}
