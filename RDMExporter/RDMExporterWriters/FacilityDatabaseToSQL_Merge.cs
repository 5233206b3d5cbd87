/*
 * Records one imported facility in the facility_master table and then copies every record
 * collection held in the static RDMFacilityDb members into matching tables of the database named
 * by the FacilityDB app setting. WriteDataToSQL first stores the partial connection string in the
 * shared static field, inserts the master row and reads back its new identity as the facility id.
 * It then builds one DataTable per destination table, stamps that id into every row, and passes
 * each table to WriteDataToDatabase, which bulk copies it, logs, and rethrows on failure. Tables
 * are written one at a time in a fixed order, each on its own connection and with no transaction
 * across them, so an exception stops the sequence and leaves earlier tables and the master row in
 * place.
 */
using Serilog;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;


/* 
 
    Facility Merge SQL Writer Uses a Partial Connection String which is stored in Fac_PartialConnectionString, registers the facility in facility_master and lastly writes and merges the data into the database named by the FacilityDB setting
    I have worked datatables for a lot of sections, the easiest way is to create a datatable object with some or all the table columns and data then I use the write to the database from the Datetable
    This is much faster for the SQl to bulk write values into the database that doing an insert per line

 
 */
namespace RDMExporterWriters
{
    /// <summary>
    /// Has no instance fields; the only state is the static partial connection string, which is
    /// shared by every instance and by direct calls to the static WriteDataToDatabase.
    /// </summary>
    public class FacilityDatabaseToSQL_Merge
    {
        // Holds the Partial connection string in the Static variable Fac_PartialConnectionString

        public static string Fac_PartialConnectionString = "";
        // This is the bulk copy function which will write existing Data in the datatable into the Sql Database which will write the contents into the table passed.  
        public static void WriteDataToDatabase(DataTable Data, string DBName, string SQLTable)
        {

            // The catalog is chosen per call, so the same partial string can target any database
            // on the server. For example, DBName "X" yields the stored string followed by
            // ";Initial Catalog=X".
            using (SqlConnection cnn = new SqlConnection(Fac_PartialConnectionString + @";Initial Catalog=" + DBName))
            {
                try
                {
                    // Logged before the connection is opened, so a failure in opening or copying
                    // can be matched in the log to the table being written.
                    Log.Information("BULKCOPY :: " + SQLTable);


                    using SqlBulkCopy bulkCopy = new SqlBulkCopy(cnn);

                    // An unqualified name such as "facility" resolves against the default schema
                    // of the login used in the connection string.
                    bulkCopy.DestinationTableName = SQLTable;

                    // The connection has to be open before WriteToServer, because a SqlBulkCopy
                    // created from an existing SqlConnection does not open it.
                    cnn.Open();


                    // Columns a row never set hold DBNull and are inserted as NULL, which is how
                    // every skipped "RecId > 0" or date check below becomes a NULL column. A table
                    // with no rows inserts nothing.
                    bulkCopy.WriteToServer(Data);
                    // Closed explicitly on the success path; on the exception path the enclosing
                    // using block still disposes the connection.
                    cnn.Close();
                }
                catch (Exception ex)
                {
                    // Writes a blank console line before the error is logged; Serilog then records
                    // the message together with the table-independent error text.
                    Console.WriteLine();
                    Log.Error("BULKCOPY ERROR : " + ex.Message);
                    // A bare throw keeps the original exception and stack trace, so the caller's
                    // sequence of table writes ends at this table.
                    throw;

                }

            }
            // Reached only when the copy succeeded, since the catch rethrows. It removes the rows
            // but keeps the column definitions; every caller in this file disposes the table right
            // after this returns.
            Data.Clear();



        }
        // Write and Merge data into the database named by the FacilityDB setting
        public void WriteDataToSQL(string DBName, string PartialConnectionString, string Demarcation, bool Prefix, string MergeFacility)
        {


            // A missing FacilityDB key gives null, which string concatenation treats as empty, so
            // the catalog part would end up with no name.
            string FacDB = ConfigurationManager.AppSettings["FacilityDB"];
            // Must be set before the first WriteDataToDatabase call below, because that static
            // method reads only this field and not the parameter.
            Fac_PartialConnectionString = PartialConnectionString;
            // Assigned from the master insert and then stamped unchanged into the FacilityID
            // column of every row in every table written here.
            int Facid;


            // Separator is only written into facility_master; it is 3 when Prefix is true and 1
            // otherwise, and nothing else in this method reads it.
            int Separator;
            if (Prefix == true)
            {
                Separator = 3;
            }
            else
            {
                Separator = 1;
            }
            // This connection is used only for the master insert and is closed before any bulk
            // copy starts; each later table opens its own connection inside WriteDataToDatabase.
            using (SqlConnection cnn = new SqlConnection(PartialConnectionString + @";Initial Catalog=" + FacDB))
            {
                cnn.Open();
                // The INSERT and SELECT SCOPE_IDENTITY() run as one batch, so the scalar returned
                // is the identity value generated by this insert, not by another session's insert.
                // This requires facility_master to have an identity column.
                using (SqlCommand cmdMaster = new SqlCommand("INSERT INTO facility_master ([FacilityName],[Demarcation],Prefix,MergeFacilityName,separator) VALUES (@FacilityName,@Demarcation,@Prefix,@MergeFacilityName,@Separator); SELECT SCOPE_IDENTITY()", cnn))
                {
                    // Null arguments are replaced with an empty string, so the master row stores
                    // "" rather than a null for the name, the demarcation text and the merge name.
                    cmdMaster.Parameters.AddWithValue("@FacilityName", DBName ?? "");
                    cmdMaster.Parameters.AddWithValue("@Demarcation", Demarcation ?? "");
                    // The boolean is stored as text, "True" or "False", as produced by
                    // bool.ToString().
                    cmdMaster.Parameters.AddWithValue("@Prefix", Prefix.ToString());
                    cmdMaster.Parameters.AddWithValue("@MergeFacilityName", MergeFacility ?? "");
                    cmdMaster.Parameters.AddWithValue("@Separator", Separator);
                    // SCOPE_IDENTITY() comes back as a decimal and is converted to int. For
                    // example, if the new master row gets identity 42, Facid is 42 and every row
                    // written below carries FacilityID 42.
                    Facid = Convert.ToInt32(cmdMaster.ExecuteScalar());

                }
                cnn.Close();
            }

            // From here the parameter is reused to hold the target database name, so every
            // WriteDataToDatabase call below writes into the FacilityDB database, not into a
            // database named after the facility.
            DBName = FacDB;
            // This the Facility Description table

            using (DataTable dt_FacilityDescription = new DataTable())
            {
                // Column order here must match the facility_description table, since the bulk copy
                // maps by position.
                dt_FacilityDescription.Columns.Add("FacilityID", typeof(int));
                dt_FacilityDescription.Columns.Add("ID", typeof(int));
                dt_FacilityDescription.Columns.Add("Description", typeof(string));


                // The description's own RecId becomes ID. The DescriptionID columns in the tables
                // below hold these same RecId values, so a description and the rows that point to
                // it share ID and FacilityID and stay joinable after several facilities are merged
                // into one database.
                foreach (RDMFacilityDb.FACILITY_DESCRIPTION m in RDMFacilityDb.FACILITY_DESCRIPTIONS.descriptions)
                {

                    DataRow dr = dt_FacilityDescription.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    dr["Description"] = m.description;


                    // NewRow only creates a row with this table's schema; the row is not part of
                    // the table until it is added here.
                    dt_FacilityDescription.Rows.Add(dr);




                }
                // This writes the data into the Database Table porvided
                WriteDataToDatabase(dt_FacilityDescription, DBName, "facility_description");
            }

            // this is the main facilty table that holds all the defaults for the facility

            using (DataTable dt_Facility = new DataTable())
            {
                // This table carries one row per facility record with its defaults and serial
                // counters. The column order here must match the facility table exactly, because
                // the bulk copy maps by position.
                dt_Facility.Columns.Add("FacilityID", typeof(int));
                dt_Facility.Columns.Add("ID", typeof(int));
                dt_Facility.Columns.Add("Site_FacilityID", typeof(int));
                dt_Facility.Columns.Add("DescriptionID", typeof(int));
                dt_Facility.Columns.Add("BackupRetention", typeof(int));
                dt_Facility.Columns.Add("BackupFrequency", typeof(int));
                dt_Facility.Columns.Add("BuildingDefault", typeof(int));
                dt_Facility.Columns.Add("CabinetDefault", typeof(int));
                dt_Facility.Columns.Add("CoreDefault", typeof(int));
                dt_Facility.Columns.Add("CoremarkDefault", typeof(int));
                dt_Facility.Columns.Add("DepartmentDefault", typeof(int));
                dt_Facility.Columns.Add("DisplacedDefault", typeof(int));
                dt_Facility.Columns.Add("DoorDefault", typeof(int));
                dt_Facility.Columns.Add("EmployeeDefault", typeof(int));
                dt_Facility.Columns.Add("FacilityDefault", typeof(int));
                dt_Facility.Columns.Add("HookDefault", typeof(int));
                dt_Facility.Columns.Add("KeyDefault", typeof(int));
                dt_Facility.Columns.Add("KeymarkDefault", typeof(int));
                dt_Facility.Columns.Add("KeyringDefault", typeof(int));
                dt_Facility.Columns.Add("LockDefault", typeof(int));
                dt_Facility.Columns.Add("MasterkeyDefault", typeof(int));
                dt_Facility.Columns.Add("ProductDefault", typeof(int));
                dt_Facility.Columns.Add("ReportDefault", typeof(int));
                dt_Facility.Columns.Add("SiteDefault", typeof(int));
                dt_Facility.Columns.Add("UnassignedDefault", typeof(int));
                dt_Facility.Columns.Add("UserDefault", typeof(int));
                dt_Facility.Columns.Add("KeySerial", typeof(int));
                dt_Facility.Columns.Add("CoreSerial", typeof(int));
                dt_Facility.Columns.Add("LockSerial", typeof(int));

                // Each source facility record becomes one row; the same collection is read again
                // below for the facility notes.
                foreach (RDMFacilityDb.FACILITY m in RDMFacilityDb.FACILITIES.facilities)
                {

                    DataRow dr = dt_Facility.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    // Site_FacilityID receives the same value as FacilityID, the id of the master
                    // row just inserted.
                    dr["Site_FacilityID"] = Facid;
                    // A RecId of zero or less means the facility has no description, and the
                    // column is left unset so it is written as NULL rather than 0. The same rule
                    // is used for every reference column in the tables below.
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }
                    // The backup settings and all the default and serial values are copied as they
                    // are, with no demarcation and no check for zero, so a 0 in the source is
                    // written as 0.
                    dr["BackupRetention"] = m.backup_retention;
                    dr["BackupFrequency"] = m.backup_frequency;
                    dr["BuildingDefault"] = m.building_default;
                    dr["CabinetDefault"] = m.cabinet_default;
                    dr["CoreDefault"] = m.core_default;
                    dr["CoremarkDefault"] = m.coremark_default;
                    dr["DepartmentDefault"] = m.department_default;
                    dr["DisplacedDefault"] = m.displaced_default;
                    dr["DoorDefault"] = m.door_default;
                    dr["EmployeeDefault"] = m.employee_default;
                    dr["FacilityDefault"] = m.facility_default;
                    dr["HookDefault"] = m.hook_default;
                    dr["KeyDefault"] = m.key_default;
                    dr["KeymarkDefault"] = m.keymark_default;
                    dr["KeyringDefault"] = m.keyring_default;
                    dr["LockDefault"] = m.lock_default;
                    dr["MasterkeyDefault"] = m.masterkey_default;
                    dr["ProductDefault"] = m.product_default;
                    dr["ReportDefault"] = m.report_default;
                    dr["SiteDefault"] = m.site_default;
                    dr["UnassignedDefault"] = m.unassigned_default;
                    dr["UserDefault"] = m.user_default;
                    dr["KeySerial"] = m.key_serial;
                    dr["CoreSerial"] = m.core_serial;
                    dr["LockSerial"] = m.lock_serial;


                    dt_Facility.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_Facility, DBName, "facility");


            }

            // This table has the facility zones and is connected to building

            using (DataTable dt_facility_zones = new DataTable())
            {
                // Zone names are copied without the demarcation text, unlike building names.
                dt_facility_zones.Columns.Add("FacilityID", typeof(int));
                dt_facility_zones.Columns.Add("ID", typeof(int));
                dt_facility_zones.Columns.Add("FacilityZoneName", typeof(string));


                // Each zone's RecId becomes ID, which is the value buildings use in their
                // FacilityZoneID column.
                foreach (RDMFacilityDb.FACILITY_ZONE m in RDMFacilityDb.FACILITY_ZONES.facility_zones)
                {

                    DataRow dr = dt_facility_zones.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    dr["FacilityZoneName"] = m.facility_zone_name;


                    dt_facility_zones.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_facility_zones, DBName, "facility_zones");


            }
            // This table has the notes for each facility

            using (DataTable dt_facility_notes = new DataTable())
            {
                dt_facility_notes.Columns.Add("FacilityID", typeof(int));
                dt_facility_notes.Columns.Add("ID", typeof(int));
                dt_facility_notes.Columns.Add("Note", typeof(string));

                // Reads the facility collection a second time and writes one row per note string.
                // ID is the owning facility's RecId, so a facility with three notes yields three
                // rows with the same ID; a facility with no notes adds none.
                foreach (RDMFacilityDb.FACILITY m in RDMFacilityDb.FACILITIES.facilities)
                {
                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_facility_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;
                        dr["Note"] = a;


                        dt_facility_notes.Rows.Add(dr);
                    }



                }
                WriteDataToDatabase(dt_facility_notes, DBName, "facility_notes");


            }

            // This is the Building data table

            using (DataTable dt_buildings = new DataTable())
            {
                dt_buildings.Columns.Add("FacilityID", typeof(int));
                dt_buildings.Columns.Add("ID", typeof(int));
                dt_buildings.Columns.Add("FacilityZoneID", typeof(int));
                dt_buildings.Columns.Add("DescriptionID", typeof(int));
                dt_buildings.Columns.Add("BuildingName", typeof(string));

                // Each building record becomes one row; its RecId is also what doors and deleted
                // doors store in their BuildingID column.
                foreach (RDMFacilityDb.BUILDING m in RDMFacilityDb.BUILDINGS.buildings)
                {

                    DataRow dr = dt_buildings.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    // A zone RecId of zero or less leaves FacilityZoneID NULL, so a building with
                    // no zone is written without one.
                    if (m.facility_zone_dba.RecId > 0)
                    {
                        dr["FacilityZoneID"] = m.facility_zone_dba.RecId;
                    }
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }
                    // The demarcation text separates names from different merged facilities. For
                    // example, with Demarcation "-B" and building name "Main", Prefix true gives
                    // "-BMain" and Prefix false gives "Main-B". A null Demarcation adds nothing,
                    // because C# concatenation treats null as empty.
                    if (Prefix == true)
                    {
                        dr["BuildingName"] = Demarcation + m.building_name;

                    }
                    else
                    {
                        dr["BuildingName"] = m.building_name + Demarcation;
                    }

                    dt_buildings.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_buildings, DBName, "buildings");


            }

            // this has the notes for each building

            using (DataTable dt_building_notes = new DataTable())
            {
                dt_building_notes.Columns.Add("FacilityID", typeof(int));
                dt_building_notes.Columns.Add("ID", typeof(int));
                dt_building_notes.Columns.Add("Note", typeof(string));

                // One row per building note, with ID holding the owning building's RecId, so IDs
                // repeat for buildings with several notes.
                foreach (RDMFacilityDb.BUILDING m in RDMFacilityDb.BUILDINGS.buildings)
                {
                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_building_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;
                        dr["Note"] = a;
                        dt_building_notes.Rows.Add(dr);
                    }
                }
                WriteDataToDatabase(dt_building_notes, DBName, "building_notes");

            }

            // This is the departments data table

            using (DataTable dt_departments = new DataTable())
            {
                dt_departments.Columns.Add("FacilityID", typeof(int));
                dt_departments.Columns.Add("ID", typeof(int));
                dt_departments.Columns.Add("DepartmentName", typeof(string));
                dt_departments.Columns.Add("DescriptionID", typeof(int));

                // Department names get the demarcation text; the description reference becomes
                // NULL when its RecId is zero or less.
                foreach (RDMFacilityDb.DEPARTMENT m in RDMFacilityDb.DEPARTMENTS.departments)
                {

                    DataRow dr = dt_departments.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    // Same placement rule as building names: Prefix true puts Demarcation before
                    // the name, false puts it after.
                    if (Prefix == true)
                    {
                        dr["DepartmentName"] = Demarcation + m.department_name;
                    }
                    else
                    {
                        dr["DepartmentName"] = m.department_name + Demarcation;
                    }
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }

                    dt_departments.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_departments, DBName, "departments");


            }

            // data tables notes for the departments holds the notes for each department

            using (DataTable dt_department_notes = new DataTable())
            {
                dt_department_notes.Columns.Add("FacilityID", typeof(int));
                dt_department_notes.Columns.Add("ID", typeof(int));
                dt_department_notes.Columns.Add("Note", typeof(string));

                // One row per department note, keyed by the owning department's RecId.
                foreach (RDMFacilityDb.DEPARTMENT m in RDMFacilityDb.DEPARTMENTS.departments)
                {
                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_department_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;
                        dr["Note"] = a;
                        dt_department_notes.Rows.Add(dr);
                    }
                }
                WriteDataToDatabase(dt_department_notes, DBName, "department_notes");

            }

            //employee data 

            using (DataTable dt_employees = new DataTable())
            {
                dt_employees.Columns.Add("FacilityID", typeof(int));
                dt_employees.Columns.Add("ID", typeof(int));
                dt_employees.Columns.Add("EmployeeTypeID", typeof(int));
                dt_employees.Columns.Add("EmployeeTitleID", typeof(int));
                dt_employees.Columns.Add("DescriptionID", typeof(int));
                dt_employees.Columns.Add("LastName", typeof(string));
                dt_employees.Columns.Add("FirstName", typeof(string));
                dt_employees.Columns.Add("MiddleInit", typeof(string));
                dt_employees.Columns.Add("EmployeeID", typeof(string));
                dt_employees.Columns.Add("DepartmentID", typeof(int));
                dt_employees.Columns.Add("EmployeeUID", typeof(int));

                // Only the last name receives the demarcation text; first name, middle initial and
                // employee id are copied unchanged.
                foreach (RDMFacilityDb.EMPLOYEE m in RDMFacilityDb.EMPLOYEES.employees)
                {

                    DataRow dr = dt_employees.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    // The type, title, description and department references are each written only
                    // when their RecId is above zero, so a missing link is NULL.
                    if (m.employee_type_dba.RecId > 0)
                    {
                        dr["EmployeeTypeID"] = m.employee_type_dba.RecId;
                    }
                    if (m.employee_title_dba.RecId > 0)
                    {
                        dr["EmployeeTitleID"] = m.employee_title_dba.RecId;
                    }
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }
                    // For example, with Demarcation "-B", a last name "Smith" becomes "-BSmith"
                    // when Prefix is true and "Smith-B" when it is false.
                    if (Prefix == true)
                    {
                        dr["LastName"] = Demarcation + m.last_name;
                    }
                    else
                    {
                        dr["LastName"] = m.last_name + Demarcation;
                    }
                    dr["FirstName"] = m.first_name;
                    dr["MiddleInit"] = m.middle_init;
                    dr["EmployeeID"] = m.employee_id;
                    if (m.department_dba.RecId > 0)
                    {
                        dr["DepartmentID"] = m.department_dba.RecId;
                    }
                    // A uid of zero or less is left as NULL rather than written as 0.
                    if (m.employee_uid > 0)
                    {
                        dr["EmployeeUID"] = m.employee_uid;
                    }


                    dt_employees.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_employees, DBName, "employees");


            }

            // Employee notes

            using (DataTable dt_employee_notes = new DataTable())
            {
                dt_employee_notes.Columns.Add("FacilityID", typeof(int));
                dt_employee_notes.Columns.Add("ID", typeof(int));
                dt_employee_notes.Columns.Add("Note", typeof(string));

                // One row per employee note, with ID set to the owning employee's RecId.
                foreach (RDMFacilityDb.EMPLOYEE m in RDMFacilityDb.EMPLOYEES.employees)
                {

                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_employee_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;
                        dr["Note"] = a;
                        dt_employee_notes.Rows.Add(dr);
                    }
                }
                WriteDataToDatabase(dt_employee_notes, DBName, "employee_notes");

            }

            // Employee Type 

            using (DataTable dt_employee_types = new DataTable())
            {
                dt_employee_types.Columns.Add("FacilityID", typeof(int));
                dt_employee_types.Columns.Add("ID", typeof(int));
                dt_employee_types.Columns.Add("EmployeeTypeName", typeof(string));

                // Type names are copied without demarcation; their RecIds match the EmployeeTypeID
                // values written for employees.
                foreach (RDMFacilityDb.EMPLOYEE_TYPE m in RDMFacilityDb.EMPLOYEE_TYPES.types)
                {

                    DataRow dr = dt_employee_types.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    dr["EmployeeTypeName"] = m.employee_type_name;


                    dt_employee_types.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_employee_types, DBName, "employee_types");


            }

            // Employee Title

            using (DataTable dt_employee_titles = new DataTable())
            {
                dt_employee_titles.Columns.Add("FacilityID", typeof(int));
                dt_employee_titles.Columns.Add("ID", typeof(int));
                dt_employee_titles.Columns.Add("EmployeeTitleName", typeof(string));

                // Title names are copied without demarcation; their RecIds match the
                // EmployeeTitleID values written for employees.
                foreach (RDMFacilityDb.EMPLOYEE_TITLE m in RDMFacilityDb.EMPLOYEE_TITLES.titles)
                {

                    DataRow dr = dt_employee_titles.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    dr["EmployeeTitleName"] = m.employee_title_name;

                    dt_employee_titles.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_employee_titles, DBName, "employee_titles");


            }

            // Employee Deleted used to record the deleted employees

            using (DataTable dt_employees_deleted = new DataTable())
            {
                dt_employees_deleted.Columns.Add("FacilityID", typeof(int));
                dt_employees_deleted.Columns.Add("ID", typeof(int));
                dt_employees_deleted.Columns.Add("EmployeeTypeIDDel", typeof(int));
                dt_employees_deleted.Columns.Add("EmployeeTitleIDDel", typeof(int));
                dt_employees_deleted.Columns.Add("DescriptionIDDel", typeof(int));
                dt_employees_deleted.Columns.Add("LastNameDel", typeof(string));
                dt_employees_deleted.Columns.Add("FirstNameDel", typeof(string));
                dt_employees_deleted.Columns.Add("MiddleInitDel", typeof(string));
                dt_employees_deleted.Columns.Add("EmployeeIDDel", typeof(string));
                dt_employees_deleted.Columns.Add("EmployeeUIDDel", typeof(int));
                dt_employees_deleted.Columns.Add("EmployeeDeletedDate", typeof(DateTime));
                dt_employees_deleted.Columns.Add("DepartmentID", typeof(int));
                dt_employees_deleted.Columns.Add("EmployeeUID", typeof(int));

                // Deleted employees get the same treatment as live ones, plus a deletion date. The
                // source fields carry a "_del" suffix, and the deleted last name is also
                // demarcated.
                foreach (RDMFacilityDb.EMPLOYEE_DELETED m in RDMFacilityDb.EMPLOYEES_DELETED.employees)
                {

                    DataRow dr = dt_employees_deleted.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.employee_type_dba_del.RecId > 0)
                    {
                        dr["EmployeeTypeIDDel"] = m.employee_type_dba_del.RecId;
                    }
                    if (m.employee_title_dba_del.RecId > 0)
                    {
                        dr["EmployeeTitleIDDel"] = m.employee_title_dba_del.RecId;
                    }
                    if (m.description_dba_del.RecId > 0)
                    {
                        dr["DescriptionIDDel"] = m.description_dba_del.RecId;
                    }
                    if (Prefix == true)
                    {
                        dr["LastNameDel"] = Demarcation + m.last_name_del;
                    }
                    else
                    {
                        dr["LastNameDel"] = m.last_name_del + Demarcation;
                    }
                    dr["FirstNameDel"] = m.first_name_del;
                    dr["MiddleInitDel"] = m.middle_init_del;
                    dr["EmployeeIDDel"] = m.employee_id_del;
                    // EmployeeUIDDel is always written, while EmployeeUID below takes the same
                    // source value only when it is above zero. For example, employee_uid_del 0
                    // gives EmployeeUIDDel 0 and EmployeeUID NULL, and 17 gives 17 in both
                    // columns.
                    dr["EmployeeUIDDel"] = m.employee_uid_del;
                    // DateTime.MinValue stands for "no date" in the source record, so it is
                    // written as NULL instead of the year-1 date. The other date columns below
                    // follow the same rule.
                    if (m.employee_deleted_date != DateTime.MinValue)
                    {
                        dr["EmployeeDeletedDate"] = m.employee_deleted_date;
                    }
                    if (m.department_dba.RecId > 0)
                    {
                        dr["DepartmentID"] = m.department_dba.RecId;
                    }
                    if (m.employee_uid_del > 0)
                    {
                        dr["EmployeeUID"] = m.employee_uid_del;
                    }

                    dt_employees_deleted.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_employees_deleted, DBName, "employees_deleted");


            }

            // This table the systems contained in the database
            using (DataTable dt_best_systems = new DataTable())
            {
                dt_best_systems.Columns.Add("FacilityID", typeof(int));
                dt_best_systems.Columns.Add("ID", typeof(int));
                dt_best_systems.Columns.Add("KeywayID", typeof(int));
                dt_best_systems.Columns.Add("GmMasterKeyID", typeof(int));
                dt_best_systems.Columns.Add("SystemName", typeof(string));
                dt_best_systems.Columns.Add("SystemTypeIx", typeof(int));
                dt_best_systems.Columns.Add("PinSizeIx", typeof(int));
                dt_best_systems.Columns.Add("MarkIx", typeof(int));
                dt_best_systems.Columns.Add("KeyStamp", typeof(string));

                // Each best system record becomes a row; the system name is demarcated, while the
                // three index values and the key stamp are copied as they are.
                foreach (RDMFacilityDb.BEST_SYSTEM m in RDMFacilityDb.BEST_SYSTEMS.best_systems)
                {

                    DataRow dr = dt_best_systems.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    // Keyway and grand master key references become NULL when their RecId is zero
                    // or less.
                    if (m.keyway_dba.RecId > 0)
                    {
                        dr["KeywayID"] = m.keyway_dba.RecId;
                    }
                    if (m.gm_masterkey_dba.RecId > 0)
                    {
                        dr["GmMasterKeyID"] = m.gm_masterkey_dba.RecId;
                    }
                    if (Prefix == true)
                    {
                        dr["SystemName"] = Demarcation + m.system_name;
                    }
                    else
                    {
                        dr["SystemName"] = m.system_name + Demarcation;
                    }
                    dr["SystemTypeIx"] = m.system_type_ix;
                    dr["PinSizeIx"] = m.pin_size_ix;
                    dr["MarkIx"] = m.mark_ix;
                    dr["KeyStamp"] = m.keystamp;

                    dt_best_systems.Rows.Add(dr);




                }
                // The destination table name here is "best_system", while the DataTable and the
                // source collection use the plural.
                WriteDataToDatabase(dt_best_systems, DBName, "best_system");


            }

            // Keymark Sel the master and operator key selections

            using (DataTable dt_keymark_sel = new DataTable())
            {
                dt_keymark_sel.Columns.Add("FacilityID", typeof(int));
                dt_keymark_sel.Columns.Add("ID", typeof(int));
                dt_keymark_sel.Columns.Add("SelMasterKeyID", typeof(int));
                // DataTable column names are not used to match columns in the bulk copy, so this
                // name only needs to be unique within the table; its position decides which
                // destination column it fills.
                dt_keymark_sel.Columns.Add("SelOperKeyIDID", typeof(int));




                // Each keymark selection record is stored as a pair of optional references, each
                // NULL when its RecId is zero or less.
                foreach (RDMFacilityDb.KEYMARK_SEL m in RDMFacilityDb.KEYMARK_SELS.keymark_sels)
                {

                    DataRow dr = dt_keymark_sel.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.sel_masterkey_dba.RecId > 0)
                    {
                        dr["SelMasterKeyID"] = m.sel_masterkey_dba.RecId;
                    }
                    if (m.sel_operkey_dba.RecId > 0)
                    {
                        dr["SelOperKeyIDID"] = m.sel_operkey_dba.RecId;
                    }

                    dt_keymark_sel.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_keymark_sel, DBName, "keymark_sel");


            }

            // Best Key Table for Keys in the database

            using (DataTable dt_best_key = new DataTable())
            {
                dt_best_key.Columns.Add("FacilityID", typeof(int));
                dt_best_key.Columns.Add("ID", typeof(int));
                dt_best_key.Columns.Add("KeymarkID", typeof(int));
                dt_best_key.Columns.Add("KeyDispositonID", typeof(int));
                dt_best_key.Columns.Add("KeyProductID", typeof(int));
                dt_best_key.Columns.Add("DescriptionID", typeof(int));
                dt_best_key.Columns.Add("KeySerialNo", typeof(string));
                dt_best_key.Columns.Add("KeySerialize", typeof(int));
                dt_best_key.Columns.Add("KeyUID", typeof(int));
                dt_best_key.Columns.Add("KeyDispositionUID", typeof(int));
                dt_best_key.Columns.Add("KeyDispositionTypeID", typeof(int));
                dt_best_key.Columns.Add("KeyOosDate", typeof(DateTime));
                dt_best_key.Columns.Add("KeyFinalDispUID", typeof(int));
                dt_best_key.Columns.Add("KeyFinalDispTypeID", typeof(int));

                // Key serial numbers are demarcated. The keymark, disposition, product and
                // description references each become NULL when their RecId is zero or less.
                foreach (RDMFacilityDb.BEST_KEY m in RDMFacilityDb.BEST_KEYS.best_keys)
                {

                    DataRow dr = dt_best_key.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.keymark_dba.RecId > 0)
                    {
                        dr["KeymarkID"] = m.keymark_dba.RecId;
                    }
                    if (m.key_disposition_dba.RecId > 0)
                    {
                        dr["KeyDispositonID"] = m.key_disposition_dba.RecId;
                    }
                    if (m.key_product_dba.RecId > 0)
                    {
                        dr["KeyProductID"] = m.key_product_dba.RecId;
                    }
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }
                    if (Prefix == true)
                    {
                        dr["KeySerialNo"] = Demarcation + m.key_serialno;
                    }
                    else
                    {
                        dr["KeySerialNo"] = m.key_serialno + Demarcation;
                    }
                    // These uid and type values are copied even when zero, so for keys a 0 is
                    // written as 0, while the matching core and lock columns below turn zero into
                    // NULL.
                    dr["KeySerialize"] = m.key_serialize;
                    dr["KeyUID"] = m.key_uid;
                    dr["KeyDispositionUID"] = m.key_disposition_uid;
                    dr["KeyDispositionTypeID"] = m.key_disposition_type;
                    // An out-of-service date of DateTime.MinValue is treated as unset and written
                    // as NULL.
                    if (m.key_oos_date != DateTime.MinValue)
                    {
                        dr["KeyOosDate"] = m.key_oos_date;
                    }
                    dr["KeyFinalDispUID"] = m.key_final_disp_uid;
                    dr["KeyFinalDispTypeID"] = m.key_final_disp_type;

                    dt_best_key.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_best_key, DBName, "best_key");


            }
            // Best Key Notes the notes attached to that key

            using (DataTable dt_best_key_notes = new DataTable())
            {
                dt_best_key_notes.Columns.Add("FacilityID", typeof(int));
                dt_best_key_notes.Columns.Add("ID", typeof(int));
                dt_best_key_notes.Columns.Add("note", typeof(string));

                // One row per key note, with ID set to the owning key's RecId. The lowercase
                // column name has no effect, because the bulk copy maps by position.
                foreach (RDMFacilityDb.BEST_KEY m in RDMFacilityDb.BEST_KEYS.best_keys)
                {

                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_best_key_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;
                        dr["note"] = a;
                        dt_best_key_notes.Rows.Add(dr);
                    }
                }
                WriteDataToDatabase(dt_best_key_notes, DBName, "best_key_notes");

            }

            // Control Key with its control and series keymarks

            using (DataTable dt_control_key = new DataTable())
            {
                dt_control_key.Columns.Add("FacilityID", typeof(int));
                dt_control_key.Columns.Add("ID", typeof(int));
                dt_control_key.Columns.Add("ControlKeymarkID", typeof(int));
                dt_control_key.Columns.Add("SeriesKeymarkID", typeof(int));




                // A control key row holds two optional keymark references, each written only when
                // its RecId is above zero.
                foreach (RDMFacilityDb.CONTROL_KEY m in RDMFacilityDb.CONTROL_KEYS.control_keys)
                {

                    DataRow dr = dt_control_key.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.control_keymark_dba.RecId > 0)
                    {
                        dr["ControlKeymarkID"] = m.control_keymark_dba.RecId;
                    }
                    if (m.series_keymark_dba.RecId > 0)
                    {
                        dr["SeriesKeymarkID"] = m.series_keymark_dba.RecId;
                    }

                    dt_control_key.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_control_key, DBName, "control_key");


            }

            // Control Sel Table holding the master and operator core selections
            using (DataTable dt_control_sel = new DataTable())
            {
                // Although named control_sel, this table is filled from the coremark selection
                // collection, with the master and operator core references as optional columns.
                dt_control_sel.Columns.Add("FacilityID", typeof(int));
                dt_control_sel.Columns.Add("ID", typeof(int));
                dt_control_sel.Columns.Add("SelMasterCoreID", typeof(int));
                dt_control_sel.Columns.Add("SelOperCoreID", typeof(int));




                foreach (RDMFacilityDb.COREMARK_SEL m in RDMFacilityDb.COREMARK_SELS.coremark_sels)
                {

                    DataRow dr = dt_control_sel.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.sel_mastercore_dba.RecId > 0)
                    {
                        dr["SelMasterCoreID"] = m.sel_mastercore_dba.RecId;
                    }
                    if (m.sel_opercore_dba.RecId > 0)
                    {
                        dr["SelOperCoreID"] = m.sel_opercore_dba.RecId;
                    }

                    dt_control_sel.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_control_sel, DBName, "control_sel");


            }

            // Keyways Table for keyways names
            using (DataTable dt_keyway = new DataTable())
            {
                dt_keyway.Columns.Add("FacilityID", typeof(int));
                dt_keyway.Columns.Add("ID", typeof(int));
                dt_keyway.Columns.Add("KeywayName", typeof(string));




                // Keyway names are copied without demarcation; their RecIds are what best systems
                // store in KeywayID.
                foreach (RDMFacilityDb.KEYWAY m in RDMFacilityDb.KEYWAYS.keyways)
                {

                    DataRow dr = dt_keyway.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;

                    dr["KeywayName"] = m.keyway_name;


                    dt_keyway.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_keyway, DBName, "keyways");


            }

            // Cores Table the lock cores in the database

            using (DataTable dt_core = new DataTable())
            {
                dt_core.Columns.Add("FacilityID", typeof(int));
                dt_core.Columns.Add("ID", typeof(int));
                dt_core.Columns.Add("CoremarkID", typeof(int));
                dt_core.Columns.Add("DispositionID", typeof(int));
                dt_core.Columns.Add("ProductID", typeof(int));
                dt_core.Columns.Add("CoreSerialNo", typeof(string));
                dt_core.Columns.Add("CoreSerialize", typeof(int));
                dt_core.Columns.Add("CoreUID", typeof(int));
                dt_core.Columns.Add("CoreDispositionUID", typeof(int));
                dt_core.Columns.Add("CoreDispositionTypeID", typeof(int));
                dt_core.Columns.Add("CoreOosDate", typeof(DateTime));
                dt_core.Columns.Add("CoreFinalDispUID", typeof(int));
                dt_core.Columns.Add("CoreFinalDispTypeID", typeof(int));

                // Core serial numbers are demarcated. Unlike keys, each disposition uid,
                // disposition type and final-disposition value here is written only when above
                // zero, so zero becomes NULL.
                foreach (RDMFacilityDb.CORE m in RDMFacilityDb.CORES.cores)
                {

                    DataRow dr = dt_core.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.coremark_dba.RecId > 0)
                    {
                        dr["CoremarkID"] = m.coremark_dba.RecId;
                    }
                    if (m.core_disposition_dba.RecId > 0)
                    {
                        dr["DispositionID"] = m.core_disposition_dba.RecId;
                    }
                    if (m.core_product_dba.RecId > 0)
                    {
                        dr["ProductID"] = m.core_product_dba.RecId;
                    }
                    if (Prefix == true)
                    {
                        dr["CoreSerialNo"] = Demarcation + m.core_serialno;
                    }
                    else
                    {
                        dr["CoreSerialNo"] = m.core_serialno + Demarcation;
                    }
                    // Serialize flag and core uid are copied as they are, with no zero check.
                    dr["CoreSerialize"] = m.core_serialize;
                    dr["CoreUID"] = m.core_uid;
                    if (m.core_disposition_uid > 0)
                    {
                        dr["CoreDispositionUID"] = m.core_disposition_uid;
                    }
                    if (m.core_disposition_type > 0)
                    {
                        dr["CoreDispositionTypeID"] = m.core_disposition_type;
                    }
                    // A DateTime.MinValue out-of-service date is written as NULL.
                    if (m.core_oos_date != DateTime.MinValue)
                    {
                        dr["CoreOosDate"] = m.core_oos_date;
                    }
                    if (m.core_final_disp_uid > 0)
                    {
                        dr["CoreFinalDispUID"] = m.core_final_disp_uid;
                    }
                    if (m.core_final_disp_type > 0)
                    {
                        dr["CoreFinalDispTypeID"] = m.core_final_disp_type;
                    }

                    dt_core.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_core, DBName, "cores");


            }

            // Core Notes the notes attached to each core

            using (DataTable dt_core_notes = new DataTable())
            {
                dt_core_notes.Columns.Add("FacilityID", typeof(int));
                dt_core_notes.Columns.Add("ID", typeof(int));
                dt_core_notes.Columns.Add("Note", typeof(string));

                // One row per core note, with ID set to the owning core's RecId.
                foreach (RDMFacilityDb.CORE m in RDMFacilityDb.CORES.cores)
                {

                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_core_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;
                        dr["Note"] = a;
                        dt_core_notes.Rows.Add(dr);
                    }
                }
                WriteDataToDatabase(dt_core_notes, DBName, "core_notes");

            }

            // Keyrings Table the key chains in the databse

            using (DataTable dt_keyrings = new DataTable())
            {
                dt_keyrings.Columns.Add("FacilityID", typeof(int));
                dt_keyrings.Columns.Add("ID", typeof(int));
                dt_keyrings.Columns.Add("DescriptionID", typeof(int));
                dt_keyrings.Columns.Add("DispositionID", typeof(int));
                dt_keyrings.Columns.Add("KeyringID", typeof(string));
                dt_keyrings.Columns.Add("KeyringUID", typeof(int));
                dt_keyrings.Columns.Add("DispostionUID", typeof(int));
                dt_keyrings.Columns.Add("DispositionType", typeof(int));
                dt_keyrings.Columns.Add("KeyringOosDate", typeof(DateTime));



                // The keyring id text is demarcated; description and disposition references become
                // NULL when their RecId is zero or less.
                foreach (RDMFacilityDb.KEYRING m in RDMFacilityDb.KEYRINGS.keyRings)
                {

                    DataRow dr = dt_keyrings.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }
                    if (m.keyring_disposition_dba.RecId > 0)
                    {
                        dr["DispositionID"] = m.keyring_disposition_dba.RecId;
                    }
                    if (Prefix == true)
                    {
                        dr["KeyringID"] = Demarcation + m.keyring_id;
                    }
                    else
                    {
                        dr["KeyringID"] = m.keyring_id + Demarcation;
                    }
                    // The uid and the disposition uid and type are copied even when zero; only the
                    // out-of-service date is checked, against DateTime.MinValue.
                    dr["KeyringUID"] = m.keyring_uid;
                    dr["DispostionUID"] = m.keyring_disposition_uid;
                    dr["DispositionType"] = m.keyring_disposition_type;
                    if (m.keyring_oos_date != DateTime.MinValue)
                    {
                        dr["KeyringOosDate"] = m.keyring_oos_date;
                    }

                    dt_keyrings.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_keyrings, DBName, "keyrings");


            }

            // Keyring notes  notes for each key chain

            using (DataTable dt_keyring_notes = new DataTable())
            {
                dt_keyring_notes.Columns.Add("FacilityID", typeof(int));
                dt_keyring_notes.Columns.Add("ID", typeof(int));
                dt_keyring_notes.Columns.Add("Note", typeof(string));

                // One row per keyring note, with ID set to the owning keyring's RecId.
                foreach (RDMFacilityDb.KEYRING m in RDMFacilityDb.KEYRINGS.keyRings)
                {

                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_keyring_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;
                        dr["Note"] = a;
                        dt_keyring_notes.Rows.Add(dr);
                    }
                }
                WriteDataToDatabase(dt_keyring_notes, DBName, "keyring_notes");

            }

            // Lock database

            using (DataTable dt_best_locks = new DataTable())
            {
                dt_best_locks.Columns.Add("FacilityID", typeof(int));
                dt_best_locks.Columns.Add("ID", typeof(int));
                dt_best_locks.Columns.Add("DescriptionID", typeof(int));
                dt_best_locks.Columns.Add("DispositionID", typeof(int));
                dt_best_locks.Columns.Add("ProductID", typeof(int));
                dt_best_locks.Columns.Add("LockSerialNo", typeof(string));
                dt_best_locks.Columns.Add("LockSerialize", typeof(int));
                dt_best_locks.Columns.Add("DispositionUID", typeof(int));
                dt_best_locks.Columns.Add("DispositionTypeID", typeof(int));
                dt_best_locks.Columns.Add("OosDate", typeof(DateTime));
                dt_best_locks.Columns.Add("lock_uid", typeof(int));


                // Lock serial numbers are demarcated. Disposition uid, disposition type and lock
                // uid are written only when above zero, and the out-of-service date only when it
                // is not DateTime.MinValue.
                foreach (RDMFacilityDb.BEST_LOCK m in RDMFacilityDb.BEST_LOCKS.best_locks)
                {

                    DataRow dr = dt_best_locks.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }
                    if (m.lock_disposition_dba.RecId > 0)
                    {
                        dr["DispositionID"] = m.lock_disposition_dba.RecId;
                    }
                    if (m.lock_product_dba.RecId > 0)
                    {
                        dr["ProductID"] = m.lock_product_dba.RecId;
                    }
                    if (Prefix == true)
                    {
                        dr["LockSerialNo"] = Demarcation + m.lock_serialno;
                    }
                    else
                    {
                        dr["LockSerialNo"] = m.lock_serialno + Demarcation;
                    }
                    // The serialize value is copied as it is, with no zero check.
                    dr["LockSerialize"] = m.lock_serialize;
                    if (m.lock_disposition_uid > 0)
                    {
                        dr["DispositionUID"] = m.lock_disposition_uid;
                    }
                    if (m.lock_disposition_type > 0)
                    {
                        dr["DispositionTypeID"] = m.lock_disposition_type;
                    }
                    if (m.lock_oos_date != DateTime.MinValue)
                    {
                        dr["OosDate"] = m.lock_oos_date;
                    }
                    if (m.lock_uid > 0)
                    {
                        dr["lock_uid"] = m.lock_uid;
                    }

                    dt_best_locks.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_best_locks, DBName, "best_locks");


            }

            // Lock Notes the notes for each lock

            using (DataTable dt_best_locks_notes = new DataTable())
            {
                dt_best_locks_notes.Columns.Add("FacilityID", typeof(int));
                dt_best_locks_notes.Columns.Add("ID", typeof(int));
                dt_best_locks_notes.Columns.Add("Note", typeof(string));
                // One row per lock note, with ID set to the owning lock's RecId.
                foreach (RDMFacilityDb.BEST_LOCK m in RDMFacilityDb.BEST_LOCKS.best_locks)
                {

                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_best_locks_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;
                        dr["Note"] = a;
                        dt_best_locks_notes.Rows.Add(dr);
                    }
                }
                WriteDataToDatabase(dt_best_locks_notes, DBName, "best_locks_notes");

            }

            // Doors Table that has the doors

            using (DataTable dt_doors = new DataTable())
            {
                dt_doors.Columns.Add("FacilityID", typeof(int));
                dt_doors.Columns.Add("ID", typeof(int));
                dt_doors.Columns.Add("DescriptionID", typeof(int));
                dt_doors.Columns.Add("DoorTypeID", typeof(int));
                dt_doors.Columns.Add("DoorNumber", typeof(string));
                dt_doors.Columns.Add("Area", typeof(string));
                dt_doors.Columns.Add("DoorUID", typeof(int));
                dt_doors.Columns.Add("BuildingID", typeof(int));

                // Door numbers are demarcated; area and door uid are copied as they are. The
                // description, door type and building references each become NULL when their RecId
                // is zero or less.
                foreach (RDMFacilityDb.DOOR m in RDMFacilityDb.DOORS.doors)
                {

                    DataRow dr = dt_doors.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }
                    if (m.door_type_dba.RecId > 0)
                    {
                        dr["DoorTypeID"] = m.door_type_dba.RecId;
                    }
                    if (Prefix == true)
                    {
                        dr["DoorNumber"] = Demarcation + m.door_number;
                    }
                    else
                    {
                        dr["DoorNumber"] = m.door_number + Demarcation;
                    }
                    dr["Area"] = m.area;
                    dr["DoorUID"] = m.door_uid;
                    // The building reference holds a building RecId, matching the ID written for
                    // that building in the buildings table.
                    if (m.building_dba.RecId > 0)
                    {
                        dr["BuildingID"] = m.building_dba.RecId;
                    }

                    dt_doors.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_doors, DBName, "doors");


            }

            // Door notes the doors notes

            using (DataTable dt_door_notes = new DataTable())
            {
                dt_door_notes.Columns.Add("FacilityID", typeof(int));
                dt_door_notes.Columns.Add("ID", typeof(int));
                dt_door_notes.Columns.Add("note", typeof(string));


                // One row per door note, with ID set to the owning door's RecId.
                foreach (RDMFacilityDb.DOOR m in RDMFacilityDb.DOORS.doors)
                {

                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_door_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;

                        dr["note"] = a;


                        dt_door_notes.Rows.Add(dr);
                    }





                }
                WriteDataToDatabase(dt_door_notes, DBName, "door_notes");


            }
            // This is the door type table that has the types of doors

            using (DataTable dt_door_types = new DataTable())
            {
                dt_door_types.Columns.Add("FacilityID", typeof(int));
                dt_door_types.Columns.Add("ID", typeof(int));
                dt_door_types.Columns.Add("DoorTypeName", typeof(string));

                // Door type names are copied without demarcation; their RecIds match the
                // DoorTypeID values written for doors.
                foreach (RDMFacilityDb.DOOR_TYPE m in RDMFacilityDb.DOOR_TYPES.door_types)
                {

                    DataRow dr = dt_door_types.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    dr["DoorTypeName"] = m.door_type_name;


                    dt_door_types.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_door_types, DBName, "door_types");


            }

            // Door Deleted this is a record for deleted doors

            using (DataTable dt_doors_deleted = new DataTable())
            {
                dt_doors_deleted.Columns.Add("FacilityID", typeof(int));
                dt_doors_deleted.Columns.Add("ID", typeof(int));
                dt_doors_deleted.Columns.Add("DescriptionIDDel", typeof(int));
                dt_doors_deleted.Columns.Add("DoorTypeIDDel", typeof(int));
                dt_doors_deleted.Columns.Add("DoorNumberDel", typeof(string));
                dt_doors_deleted.Columns.Add("AreaDel", typeof(string));
                dt_doors_deleted.Columns.Add("DoorUIDDel", typeof(int));
                dt_doors_deleted.Columns.Add("DoorDeletedDate", typeof(DateTime));
                dt_doors_deleted.Columns.Add("BuildingID", typeof(int));

                // Deleted doors mirror live doors with "Del" column names. The door number is
                // demarcated, the deletion date is NULL when it equals DateTime.MinValue, and the
                // building reference is NULL when its RecId is zero or less.
                foreach (RDMFacilityDb.DOOR_DELETED m in RDMFacilityDb.DOORS_DELETED.doors)
                {

                    DataRow dr = dt_doors_deleted.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.description_dba_del.RecId > 0)
                    {
                        dr["DescriptionIDDel"] = m.description_dba_del.RecId;
                    }
                    if (m.door_type_dba_del.RecId > 0)
                    {
                        dr["DoorTypeIDDel"] = m.door_type_dba_del.RecId;
                    }
                    if (Prefix == true)
                    {
                        dr["DoorNumberDel"] = Demarcation + m.door_number_del;
                    }
                    else
                    {
                        dr["DoorNumberDel"] = m.door_number_del + Demarcation;
                    }
                    // Area and uid are copied without checks, so a zero uid is written as 0.
                    dr["AreaDel"] = m.area_del;
                    dr["DoorUIDDel"] = m.door_uid_del;
                    if (m.door_deleted_date != DateTime.MinValue)
                    {
                        dr["DoorDeletedDate"] = m.door_deleted_date;
                    }
                    if (m.building_dba.RecId > 0)
                    {
                        dr["BuildingID"] = m.building_dba.RecId;
                    }


                    dt_doors_deleted.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_doors_deleted, DBName, "doors_deleted");


            }
            // Facility Products to hold the product list

            using (DataTable dt_facility_products = new DataTable())
            {
                dt_facility_products.Columns.Add("FacilityID", typeof(int));
                dt_facility_products.Columns.Add("ID", typeof(int));
                dt_facility_products.Columns.Add("ProductName", typeof(string));


                // Product names are copied without demarcation; their RecIds are what keys, cores
                // and locks store in their product columns.
                foreach (RDMFacilityDb.FACILITY_PRODUCT m in RDMFacilityDb.FACILITY_PRODUCTS.facility_products)
                {

                    DataRow dr = dt_facility_products.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    dr["ProductName"] = m.product_name;


                    dt_facility_products.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_facility_products, DBName, "facility_products");


            }

            // facilitu notes the notes attached to the facility pruducts

            using (DataTable dt_facility_notes = new DataTable())
            {
                // The variable name matches the earlier facility notes table, which is allowed
                // because that using block has already ended; this table is written to
                // facility_product_notes.
                dt_facility_notes.Columns.Add("FacilityID", typeof(int));
                dt_facility_notes.Columns.Add("ID", typeof(int));
                dt_facility_notes.Columns.Add("note", typeof(string));

                // One row per product note, with ID set to the owning product's RecId.
                foreach (RDMFacilityDb.FACILITY_PRODUCT m in RDMFacilityDb.FACILITY_PRODUCTS.facility_products)
                {
                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_facility_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;

                        dr["note"] = a;


                        dt_facility_notes.Rows.Add(dr);
                    }



                }
                WriteDataToDatabase(dt_facility_notes, DBName, "facility_product_notes");


            }

            // Facility Users the user logins of the facility

            using (DataTable dt_facility_users = new DataTable())
            {
                dt_facility_users.Columns.Add("FacilityID", typeof(int));
                dt_facility_users.Columns.Add("ID", typeof(int));
                dt_facility_users.Columns.Add("UserLogin", typeof(string));


                // User logins are copied without demarcation, one row per facility user record.
                foreach (RDMFacilityDb.FACILITY_USER m in RDMFacilityDb.FACILITY_USERS.facility_users)
                {

                    DataRow dr = dt_facility_users.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    dr["UserLogin"] = m.user_login;


                    dt_facility_users.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_facility_users, DBName, "facility_users");


            }

            // Lost

            using (DataTable dt_losts = new DataTable())
            {
                dt_losts.Columns.Add("FacilityID", typeof(int));
                dt_losts.Columns.Add("ID", typeof(int));
                dt_losts.Columns.Add("DescriptionID", typeof(int));


                // Lost, stolen, destroyed and unassigned records share one shape: the facility id,
                // the record's RecId and an optional description reference that is NULL when its
                // RecId is zero or less.
                foreach (RDMFacilityDb.LOST m in RDMFacilityDb.LOSTS.losts)
                {

                    DataRow dr = dt_losts.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }

                    dt_losts.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_losts, DBName, "losts");


            }

            // Stolen

            using (DataTable dt_stolens = new DataTable())
            {
                dt_stolens.Columns.Add("FacilityID", typeof(int));
                dt_stolens.Columns.Add("ID", typeof(int));
                dt_stolens.Columns.Add("DescriptionID", typeof(int));


                // Same shape as the lost records, written to the stolens table.
                foreach (RDMFacilityDb.STOLEN m in RDMFacilityDb.STOLENS.stolens)
                {

                    DataRow dr = dt_stolens.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }

                    dt_stolens.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_stolens, DBName, "stolens");


            }

            // Destroyed

            using (DataTable dt_destroyeds = new DataTable())
            {
                dt_destroyeds.Columns.Add("FacilityID", typeof(int));
                dt_destroyeds.Columns.Add("ID", typeof(int));
                dt_destroyeds.Columns.Add("DescriptionID", typeof(int));


                // Same shape as the lost records, written to the destroyeds table.
                foreach (RDMFacilityDb.DESTROYED m in RDMFacilityDb.DESTROYEDS.destroyeds)
                {

                    DataRow dr = dt_destroyeds.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }

                    dt_destroyeds.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_destroyeds, DBName, "destroyeds");


            }

            // Unassigned

            using (DataTable dt_unassigneds = new DataTable())
            {
                dt_unassigneds.Columns.Add("FacilityID", typeof(int));
                dt_unassigneds.Columns.Add("ID", typeof(int));
                dt_unassigneds.Columns.Add("DescriptionID", typeof(int));


                // Same shape as the lost records; the destination table name is the singular
                // "unassigned".
                foreach (RDMFacilityDb.UNASSIGNED m in RDMFacilityDb.UNASSIGNEDS.unassigneds)
                {

                    DataRow dr = dt_unassigneds.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }

                    dt_unassigneds.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_unassigneds, DBName, "unassigned");


            }

            // Histories table this has all the issue and returns of all items

            using (DataTable dt_history = new DataTable())
            {
                dt_history.Columns.Add("FacilityID", typeof(int));
                dt_history.Columns.Add("ID", typeof(int));
                dt_history.Columns.Add("ItemID", typeof(int));
                dt_history.Columns.Add("ToID", typeof(int));
                dt_history.Columns.Add("UserID", typeof(int));
                dt_history.Columns.Add("DatetimeWhen", typeof(DateTime));
                dt_history.Columns.Add("DateReturn", typeof(DateTime));
                dt_history.Columns.Add("DateDue", typeof(DateTime));
                dt_history.Columns.Add("Comment", typeof(string));
                dt_history.Columns.Add("ItemParentID", typeof(int));
                dt_history.Columns.Add("ItemParentType", typeof(int));
                dt_history.Columns.Add("ToParentID", typeof(int));
                dt_history.Columns.Add("ToParentType", typeof(int));

                // Each history record becomes a row whose item, target and user references are
                // NULL when their RecId is zero or less.
                foreach (RDMFacilityDb.HISTORY m in RDMFacilityDb.HISTORY_RECS.history_recs)
                {

                    DataRow dr = dt_history.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.item_dba.RecId > 0)
                    {
                        dr["ItemID"] = m.item_dba.RecId;
                    }
                    if (m.to_dba.RecId > 0)
                    {
                        dr["ToID"] = m.to_dba.RecId;
                    }
                    if (m.user_dba.RecId > 0)
                    {
                        dr["UserID"] = m.user_dba.RecId;
                    }
                    // Each of the three dates is written only when it is not DateTime.MinValue.
                    // For example, a record with a due date but no return date gets DateDue filled
                    // and DateReturn NULL.
                    if (m.datetime_when != DateTime.MinValue)
                    {
                        dr["DatetimeWhen"] = m.datetime_when;
                    }
                    if (m.date_return != DateTime.MinValue)
                    {
                        dr["DateReturn"] = m.date_return;
                    }
                    if (m.date_due != DateTime.MinValue)
                    {
                        dr["DateDue"] = m.date_due;
                    }
                    // The comment and the parent id and type values are copied without checks, so
                    // zero parent values are written as 0.
                    dr["Comment"] = m.comment;
                    dr["ItemParentID"] = m.item_parentid;
                    dr["ItemParentType"] = m.item_parenttype;
                    dr["ToParentID"] = m.to_parentid;
                    dr["ToParentType"] = m.to_parenttype;

                    dt_history.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_history, DBName, "histories");


            }

            // This section deals with masterkeys and keymarks and the notes asssociated with them

            using (DataTable dt_masterkeys = new DataTable())
            {
                dt_masterkeys.Columns.Add("FacilityID", typeof(int));
                dt_masterkeys.Columns.Add("ID", typeof(int));
                dt_masterkeys.Columns.Add("BestSystemID", typeof(int));
                dt_masterkeys.Columns.Add("IsMasterID", typeof(int));


                // Each master key record stores an optional best system reference and an optional
                // master reference, each NULL when its RecId is zero or less.
                foreach (RDMFacilityDb.MASTERKEY m in RDMFacilityDb.MASTERKEYS.masterkeys)
                {

                    DataRow dr = dt_masterkeys.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.best_system_dba.RecId > 0)
                    {
                        dr["BestSystemID"] = m.best_system_dba.RecId;
                    }
                    if (m.is_master_dba.RecId > 0)
                    {
                        dr["IsMasterID"] = m.is_master_dba.RecId;
                    }

                    dt_masterkeys.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_masterkeys, DBName, "masterkeys");


            }

            // notes of the best systems written to the masterkeys notes table

            using (DataTable dt_masterkeys_notes = new DataTable())
            {
                dt_masterkeys_notes.Columns.Add("FacilityID", typeof(int));
                dt_masterkeys_notes.Columns.Add("ID", typeof(int));
                dt_masterkeys_notes.Columns.Add("note", typeof(string));

                // The notes come from the best system records, not from master key records, and ID
                // holds the best system's RecId for each note.
                foreach (RDMFacilityDb.BEST_SYSTEM m in RDMFacilityDb.BEST_SYSTEMS.best_systems)
                {
                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_masterkeys_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;

                        dr["note"] = a;


                        dt_masterkeys_notes.Rows.Add(dr);
                    }



                }
                WriteDataToDatabase(dt_masterkeys_notes, DBName, "masterkeys_notes");


            }

            // keymarks Holds the keymarks, Keycuts, levels and the masterkey associated

            using (DataTable dt_keymarks = new DataTable())
            {
                dt_keymarks.Columns.Add("FacilityID", typeof(int));
                dt_keymarks.Columns.Add("ID", typeof(int));
                dt_keymarks.Columns.Add("KeymarkStatusID", typeof(int));
                dt_keymarks.Columns.Add("KeymarkSystemID", typeof(int));
                dt_keymarks.Columns.Add("Keymark", typeof(string));
                dt_keymarks.Columns.Add("Keycut", typeof(string));
                dt_keymarks.Columns.Add("LevelIx", typeof(int));
                dt_keymarks.Columns.Add("MasterkeyID", typeof(int));


                // The keymark text is demarcated; keycut and level index are copied as they are.
                // Status, system and master key references become NULL when their RecId is zero or
                // less.
                foreach (RDMFacilityDb.KEYMARK m in RDMFacilityDb.KEYMARKS.keymarks)
                {

                    DataRow dr = dt_keymarks.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.keymark_status_dba.RecId > 0)
                    {
                        dr["KeymarkStatusID"] = m.keymark_status_dba.RecId;
                    }
                    if (m.keymark_system_dba.RecId > 0)
                    {
                        dr["KeymarkSystemID"] = m.keymark_system_dba.RecId;
                    }
                    // For example, with Demarcation "-B", a keymark "AA1" becomes "-BAA1" when
                    // Prefix is true and "AA1-B" when it is false.
                    if (Prefix == true)
                    {
                        dr["Keymark"] = Demarcation + m.keymark_id;
                    }
                    else
                    {
                        dr["Keymark"] = m.keymark_id + Demarcation;
                    }
                    dr["Keycut"] = m.keycut;
                    dr["LevelIx"] = m.level_ix;
                    if (m.masterkey_dba.RecId > 0)
                    {
                        dr["MasterkeyID"] = m.masterkey_dba.RecId;
                    }



                    dt_keymarks.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_keymarks, DBName, "keymarks");


            }

            //  keymark notes the keymarks notes

            using (DataTable dt_keymark_notes = new DataTable())
            {
                dt_keymark_notes.Columns.Add("FacilityID", typeof(int));
                dt_keymark_notes.Columns.Add("ID", typeof(int));
                dt_keymark_notes.Columns.Add("note", typeof(string));

                // One row per keymark note, with ID set to the owning keymark's RecId.
                foreach (RDMFacilityDb.KEYMARK m in RDMFacilityDb.KEYMARKS.keymarks)
                {
                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_keymark_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;

                        dr["note"] = a;


                        dt_keymark_notes.Rows.Add(dr);
                    }



                }
                WriteDataToDatabase(dt_keymark_notes, DBName, "keymark_notes");


            }

            // Coremarks table
            using (DataTable dt_coremarks = new DataTable())
            {
                dt_coremarks.Columns.Add("FacilityID", typeof(int));
                dt_coremarks.Columns.Add("ID", typeof(int));
                dt_coremarks.Columns.Add("Coremark", typeof(string));
                dt_coremarks.Columns.Add("KeymarkID", typeof(int));


                // Coremark text is demarcated, and the linked keymark reference is NULL when its
                // RecId is zero or less.
                foreach (RDMFacilityDb.COREMARK m in RDMFacilityDb.COREMARKS.coremarks)
                {

                    DataRow dr = dt_coremarks.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (Prefix == true)
                    {
                        dr["Coremark"] = Demarcation + m.coremark_id;
                    }
                    else
                    {
                        dr["Coremark"] = m.coremark_id + Demarcation;
                    }



                    if (m.keymark_id_dba.RecId > 0)
                    {
                        dr["KeymarkID"] = m.keymark_id_dba.RecId;
                    }

                    dt_coremarks.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_coremarks, DBName, "coremarks");


            }

            // Coremark notes the notes associated with a coremark

            using (DataTable dt_coremarks_notes = new DataTable())
            {
                dt_coremarks_notes.Columns.Add("FacilityID", typeof(int));
                dt_coremarks_notes.Columns.Add("ID", typeof(int));
                dt_coremarks_notes.Columns.Add("note", typeof(string));

                // One row per coremark note, with ID set to the owning coremark's RecId.
                foreach (RDMFacilityDb.COREMARK m in RDMFacilityDb.COREMARKS.coremarks)
                {
                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_coremarks_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;
                        dr["note"] = a;


                        dt_coremarks_notes.Rows.Add(dr);
                    }



                }
                WriteDataToDatabase(dt_coremarks_notes, DBName, "coremarks_notes");


            }

            // cabinets table lists the cabinets

            using (DataTable dt_cabinets = new DataTable())
            {
                dt_cabinets.Columns.Add("FacilityID", typeof(int));
                dt_cabinets.Columns.Add("ID", typeof(int));
                dt_cabinets.Columns.Add("DescriptionID", typeof(int));
                dt_cabinets.Columns.Add("CabinetName", typeof(string));


                // Cabinet names are demarcated; the description reference becomes NULL when its
                // RecId is zero or less.
                foreach (RDMFacilityDb.CABINET m in RDMFacilityDb.CABINETS.cabinets)
                {

                    DataRow dr = dt_cabinets.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (m.description_dba.RecId > 0)
                    {
                        dr["DescriptionID"] = m.description_dba.RecId;
                    }
                    if (Prefix == true)
                    {
                        dr["CabinetName"] = Demarcation + m.cabinet_name;
                    }
                    else
                    {
                        dr["CabinetName"] = m.cabinet_name + Demarcation;
                    }

                    dt_cabinets.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_cabinets, DBName, "cabinets");


            }

            // cabinet notes the notes for the cabinets

            using (DataTable dt_cabinets_notes = new DataTable())
            {
                dt_cabinets_notes.Columns.Add("FacilityID", typeof(int));
                dt_cabinets_notes.Columns.Add("ID", typeof(int));
                dt_cabinets_notes.Columns.Add("note", typeof(string));

                // One row per cabinet note, with ID set to the owning cabinet's RecId.
                foreach (RDMFacilityDb.CABINET m in RDMFacilityDb.CABINETS.cabinets)
                {
                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_cabinets_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;
                        dr["note"] = a;


                        dt_cabinets_notes.Rows.Add(dr);
                    }



                }
                WriteDataToDatabase(dt_cabinets_notes, DBName, "cabinets_notes");


            }

            // hooks table the hooks in the cabinets

            using (DataTable dt_hooks = new DataTable())
            {
                dt_hooks.Columns.Add("FacilityID", typeof(int));
                dt_hooks.Columns.Add("ID", typeof(int));
                dt_hooks.Columns.Add("HookName", typeof(string));
                dt_hooks.Columns.Add("HookDescription", typeof(string));
                dt_hooks.Columns.Add("HookUID", typeof(int));
                dt_hooks.Columns.Add("CabinetID", typeof(int));


                // Live hooks copy name and description without demarcation, unlike the deleted
                // hooks below. The cabinet reference is NULL when its RecId is zero or less.
                foreach (RDMFacilityDb.HOOK m in RDMFacilityDb.HOOKS.hooks)
                {

                    DataRow dr = dt_hooks.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;

                    {
                        // The surrounding braces only open a block and attach no condition, so
                        // name and description are assigned for every hook.
                        dr["HookName"] = m.hook_name;
                    }
                    {
                        dr["HookDescription"] = m.hook_description;
                    }
                    // The hook uid is copied without a zero check.
                    dr["HookUID"] = m.hook_uid;
                    if (m.cabinet_dba.RecId > 0)
                    {
                        dr["CabinetID"] = m.cabinet_dba.RecId;
                    }

                    dt_hooks.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_hooks, DBName, "hooks");


            }

            // hook notes the notes for that hook

            using (DataTable dt_hooks_notes = new DataTable())
            {
                dt_hooks_notes.Columns.Add("FacilityID", typeof(int));
                dt_hooks_notes.Columns.Add("ID", typeof(int));
                dt_hooks_notes.Columns.Add("note", typeof(string));

                // One row per hook note, with ID set to the owning hook's RecId.
                foreach (RDMFacilityDb.HOOK m in RDMFacilityDb.HOOKS.hooks)
                {
                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_hooks_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;
                        dr["note"] = a;


                        dt_hooks_notes.Rows.Add(dr);
                    }



                }
                WriteDataToDatabase(dt_hooks_notes, DBName, "hooks_notes");


            }

            // this section has the deleted hooks

            using (DataTable dt_hooks_deleted = new DataTable())
            {
                dt_hooks_deleted.Columns.Add("FacilityID", typeof(int));
                dt_hooks_deleted.Columns.Add("ID", typeof(int));
                dt_hooks_deleted.Columns.Add("HookNameDel", typeof(string));
                dt_hooks_deleted.Columns.Add("HookDescriptionDel", typeof(string));
                dt_hooks_deleted.Columns.Add("HookUIDDel", typeof(int));
                dt_hooks_deleted.Columns.Add("HookDeletedDate", typeof(DateTime));
                dt_hooks_deleted.Columns.Add("CabinetID", typeof(int));


                // Deleted hooks demarcate the name but not the description, and their deletion
                // date comes from a number, not from a DateTime field as in the other deleted
                // tables.
                foreach (RDMFacilityDb.HOOK_DELETED m in RDMFacilityDb.HOOKS_DELETED.hooks_deleted)
                {

                    DataRow dr = dt_hooks_deleted.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    if (Prefix == true)
                    {
                        dr["HookNameDel"] = Demarcation + m.hook_name_del;
                    }
                    else
                    {
                        dr["HookNameDel"] = m.hook_name_del + Demarcation;
                    }

                    dr["HookDescriptionDel"] = m.hook_description_del;

                    dr["HookUIDDel"] = m.hook_uid_del;
                    // A zero value means no deletion date, so the column stays NULL; any other
                    // value is treated as seconds counted from 1 January 1970.
                    if (m.hook_deleted_date != 0)
                    {
                        // For example, a value of 86400 adds one day and gives midnight on 2
                        // January 1970, and 3600 gives 1:00 on 1 January 1970.
                        dr["HookDeletedDate"] = Convert.ToDateTime("1/1/1970").AddSeconds(m.hook_deleted_date);
                    }

                    if (m.cabinet_dba.RecId > 0)
                    {
                        dr["CabinetID"] = m.cabinet_dba.RecId;
                    }

                    dt_hooks_deleted.Rows.Add(dr);




                }
                WriteDataToDatabase(dt_hooks_deleted, DBName, "hooks_deleted");


            }

            // notes datatable for deleted hooks

            using (DataTable dt_hooks_deleted_notes = new DataTable())
            {
                dt_hooks_deleted_notes.Columns.Add("FacilityID", typeof(int));
                dt_hooks_deleted_notes.Columns.Add("ID", typeof(int));
                dt_hooks_deleted_notes.Columns.Add("note", typeof(string));

                // One row per deleted hook note, with ID set to the deleted hook's RecId.
                foreach (RDMFacilityDb.HOOK_DELETED m in RDMFacilityDb.HOOKS_DELETED.hooks_deleted)
                {
                    foreach (string a in m.notes)
                    {
                        DataRow dr = dt_hooks_deleted_notes.NewRow();
                        dr["FacilityID"] = Facid;
                        dr["ID"] = m.recAddr.RecId;
                        dr["note"] = a;


                        dt_hooks_deleted_notes.Rows.Add(dr);
                    }



                }
                WriteDataToDatabase(dt_hooks_deleted_notes, DBName, "hooks_deleted_notes");


            }

            // Keyark Statuses

            using (DataTable dt_keymark_statuses = new DataTable())
            {
                dt_keymark_statuses.Columns.Add("FacilityID", typeof(int));
                dt_keymark_statuses.Columns.Add("ID", typeof(int));
                dt_keymark_statuses.Columns.Add("KeymarkStatusName", typeof(string));


                // Keymark status names are copied without demarcation; their RecIds match the
                // KeymarkStatusID values written for keymarks.
                foreach (RDMFacilityDb.KEYMARK_STATUS m in RDMFacilityDb.KEYMARK_STATUSES.keymark_statuses)
                {

                    DataRow dr = dt_keymark_statuses.NewRow();
                    dr["FacilityID"] = Facid;
                    dr["ID"] = m.recAddr.RecId;
                    dr["KeymarkStatusName"] = m.keymark_status_name;


                    dt_keymark_statuses.Rows.Add(dr);




                }
                // The last table in the sequence; once it is written and the method returns, every
                // collection read here has been copied under the same Facid.
                WriteDataToDatabase(dt_keymark_statuses, DBName, "keymark_statuses");



            }

        }


    }
}
