/*
 * Exports the in-memory tables of RDMFacilityDb to a folder of CSV files. Each table gets its own
 * file, and each table whose records carry notes gets a second file for those notes. One static
 * method walks the tables in a fixed order: for each it creates the file, writes a header row and
 * then one row per record, and flushes and closes the file before moving on, so only one file is
 * open at a time. Every row starts with the record's own RecId, and a reference to another record
 * is written as that record's RecId, or as an empty cell when the referenced RecId is not
 * positive. The public cultureToUse field is read each time a CsvWriter is built, so it must be
 * set before WriteData runs.
 */
using System;
using System.IO;
using RDMFacilityDb;
using RDMSiteDb;
using RDMProductDb;
using CsvHelper;
using System.Globalization;


namespace RDMExporterWriters
{
    /// <summary>
    /// Holds no state apart from the shared culture field. Each call to WriteData rebuilds every
    /// file from the collections as they are at that moment.
    /// </summary>
    public static class FacilityDatabaseWriter
    {
        /// <summary>
        /// Passed to every CsvWriter built in WriteData, so it decides how CsvHelper turns numbers
        /// and other non-string field values into text in all files. Its starting value is the
        /// current culture of the thread that first touches the class. A new value assigned before
        /// WriteData applies to the whole export. A value changed while an export is running
        /// reaches only the writers created after the change.
        /// </summary>
        static public CultureInfo cultureToUse = CultureInfo.CurrentCulture;      // To be used to export the fiels using CsvHelper

        /// <summary>
        /// Writes 47 files: 35 with one row per record and 12 notes files. It only reads the static
        /// RDMFacilityDb collections, so they must already hold the data to be exported. An empty
        /// collection still produces a file containing just the header row. A file that already
        /// exists under one of these names is replaced, while other files in the folder are left
        /// alone.
        /// </summary>
        public static void WriteData(string folder)
        {
            // Directory.CreateDirectory also creates any missing parent folders, so a path several
            // levels below an existing folder works. A null folder makes CreateDirectory throw
            // ArgumentNullException before any file is opened.
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);

            // Each path is the folder, a backslash and a fixed file name. File.CreateText creates
            // the file, or truncates an existing one, and returns a StreamWriter that writes UTF-8
            // text.
            var fs0 = File.CreateText(folder + "\\facility_descriptions.csv");
            // Every block below repeats the same steps: open the stream, wrap it in a CsvWriter
            // using cultureToUse, write the header, write the rows, call Flush, then Dispose the
            // stream. A new table is added by copying one whole block and giving it its own
            // variables and file name.
            var csvf0 = new CsvWriter(fs0, cultureToUse);
            // Header and rows are both written field by field in order, so the nth header names
            // the nth value of every row. A column added to the header but not to the row loop, or
            // the other way round, shifts every later column. NextRecord ends the current row.
            csvf0.WriteField("ID");
            csvf0.WriteField("Description");
            csvf0.NextRecord();
            // One row per description record: its RecId and its text. Many other files write
            // description references in a DescriptionID column, and the numbers there are RecIds
            // of this kind.
            foreach (var x in RDMFacilityDb.FACILITY_DESCRIPTIONS.descriptions)
            {
                // The record's own RecId is written as is, with no positive check. Only reference
                // columns are blanked when their RecId is zero or below.
                csvf0.WriteField(x.recAddr.RecId);
                csvf0.WriteField(x.description);
                csvf0.NextRecord();
            }
            // Flush passes any rows the CsvWriter still holds to the StreamWriter, and Dispose
            // then writes them out and closes the file. If the stream were disposed first, rows
            // still held by the CsvWriter would never reach the file. The CsvWriter itself is
            // never disposed.
            csvf0.Flush();
            fs0.Dispose();

            // facilities.csv has 27 columns: the ID, the description reference, two backup
            // settings, twenty *Default values and three serial values, in exactly the order the
            // row loop writes them.
            var fs1 = File.CreateText(folder + "\\facilities.csv");
            var csvf1 = new CsvWriter(fs1, cultureToUse);
            csvf1.WriteField("ID");
            csvf1.WriteField("DescriptionID");
            csvf1.WriteField("BackupRetention");
            csvf1.WriteField("BackupFrequency");
            csvf1.WriteField("BuildingDefault");
            csvf1.WriteField("CabinetDefault");
            csvf1.WriteField("CoreDefault");
            csvf1.WriteField("CoremarkDefault");
            csvf1.WriteField("DepartmentDefault");
            csvf1.WriteField("DisplacedDefault");
            csvf1.WriteField("DoorDefault");
            csvf1.WriteField("EmployeeDefault");
            csvf1.WriteField("FacilityDefault");
            csvf1.WriteField("HookDefault");
            csvf1.WriteField("KeyDefault");
            csvf1.WriteField("KeymarkDefault");
            csvf1.WriteField("KeyringDefault");
            csvf1.WriteField("LockDefault");
            csvf1.WriteField("MasterkeyDefault");
            csvf1.WriteField("ProductDefault");
            csvf1.WriteField("ReportDefault");
            csvf1.WriteField("SiteDefault");
            csvf1.WriteField("UnassignedDefault");
            csvf1.WriteField("UserDefault");
            csvf1.WriteField("KeySerial");
            csvf1.WriteField("CoreSerial");
            csvf1.WriteField("LockSerial");
            csvf1.NextRecord();
            // Apart from the ID and the description reference, every facility value is passed
            // straight to WriteField. Its text is therefore CsvHelper's conversion under
            // cultureToUse, and zero or unset values are written rather than blanked.
            foreach (var x in RDMFacilityDb.FACILITIES.facilities)
            {
                csvf1.WriteField(x.recAddr.RecId);
                // This is the reference rule used throughout the file. A RecId above zero becomes
                // its decimal text, and anything else becomes an empty cell. So a facility whose
                // description_dba.RecId is 17 gets "17", and one whose RecId is 0 gets an empty
                // field instead of "0".
                csvf1.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf1.WriteField(x.backup_retention);
                csvf1.WriteField(x.backup_frequency);
                csvf1.WriteField(x.building_default);
                csvf1.WriteField(x.cabinet_default);
                csvf1.WriteField(x.core_default);
                csvf1.WriteField(x.coremark_default);
                csvf1.WriteField(x.department_default);
                csvf1.WriteField(x.displaced_default);
                csvf1.WriteField(x.door_default);
                csvf1.WriteField(x.employee_default);
                csvf1.WriteField(x.facility_default);
                csvf1.WriteField(x.hook_default);
                csvf1.WriteField(x.key_default);
                csvf1.WriteField(x.keymark_default);
                csvf1.WriteField(x.keyring_default);
                csvf1.WriteField(x.lock_default);
                csvf1.WriteField(x.masterkey_default);
                csvf1.WriteField(x.product_default);
                csvf1.WriteField(x.report_default);
                csvf1.WriteField(x.site_default);
                csvf1.WriteField(x.unassigned_default);
                csvf1.WriteField(x.user_default);
                csvf1.WriteField(x.key_serial);
                csvf1.WriteField(x.core_serial);
                csvf1.WriteField(x.lock_serial);
                // One NextRecord per facility, so facilities.csv has exactly as many data rows as
                // FACILITIES has entries.
                csvf1.NextRecord();
            }
            csvf1.Flush();
            fs1.Dispose();

            // facility_zones
            var fsfzone = File.CreateText(folder + "\\facility_zones.csv");
            // Zones are written as their RecId and name only. buildings.csv later fills its
            // FacilityZoneID column from each building's facility_zone_dba.RecId.
            var csvfzone = new CsvWriter(fsfzone, cultureToUse);
            csvfzone.WriteField("ID");
            csvfzone.WriteField("FacilityZoneName");
            csvfzone.NextRecord();
            foreach (var x in RDMFacilityDb.FACILITY_ZONES.facility_zones)
            {
                csvfzone.WriteField(x.recAddr.RecId);
                csvfzone.WriteField(x.facility_zone_name);
                csvfzone.NextRecord();
            }
            csvfzone.Flush();
            fsfzone.Dispose();

            // facility_notes
            var fsfznotes = File.CreateText(folder + "\\facility_notes.csv");
            // Notes go in a separate file because one record can hold any number of them. The
            // outer loop walks FACILITIES a second time and the inner loop writes one row per
            // note. ID holds the owning facility's RecId, not a number of its own for the note. A
            // facility with three notes gives three rows with the same ID; one with no notes gives
            // none. This file can therefore hold only a header even when facilities.csv has rows.
            var csvfznotes = new CsvWriter(fsfznotes, cultureToUse);
            csvfznotes.WriteField("ID");
            csvfznotes.WriteField("Note");
            csvfznotes.NextRecord();
            // The loop walks the same collection as facilities.csv, so note rows come out grouped
            // by facility in the same order as that file.
            foreach (var x in RDMFacilityDb.FACILITIES.facilities)
            {
                foreach (var note in x.notes)
                {
                    csvfznotes.WriteField(x.recAddr.RecId);
                    // Each note is written as a single field, and CsvHelper quotes it when it
                    // contains the delimiter, quotes or line breaks, so the pairing of ID and Note
                    // per row holds even for multi-line notes.
                    csvfznotes.WriteField(note);
                    csvfznotes.NextRecord();
                }
            }
            csvfznotes.Flush();
            fsfznotes.Dispose();

            // buildings & building_notes
            var fs3 = File.CreateText(folder + "\\buildings.csv");
            // buildings.csv has four columns. Both reference columns follow the positive-RecId
            // rule, and the name is written as stored.
            var csvf3 = new CsvWriter(fs3, cultureToUse);
            csvf3.WriteField("ID");
            csvf3.WriteField("FacilityZoneID");
            csvf3.WriteField("DescriptionID");
            csvf3.WriteField("BuildingName");
            csvf3.NextRecord();
            foreach (var x in RDMFacilityDb.BUILDINGS.buildings)
            {
                csvf3.WriteField(x.recAddr.RecId);
                // A building whose facility_zone_dba.RecId is 0 gets an empty FacilityZoneID cell,
                // so a consumer must allow that column to be blank.
                csvf3.WriteField(x.facility_zone_dba.RecId > 0 ? x.facility_zone_dba.RecId.ToString() : string.Empty);
                csvf3.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf3.WriteField(x.building_name);
                csvf3.NextRecord();
            }
            csvf3.Flush();
            fs3.Dispose();
            // building_notes
            var fs3C = File.CreateText(folder + "\\building_notes.csv");
            // Same layout as facility_notes.csv: one row per note, keyed by the RecId of the
            // building that holds it.
            var csvf3C = new CsvWriter(fs3C, cultureToUse);
            csvf3C.WriteField("ID");
            csvf3C.WriteField("Note");
            csvf3C.NextRecord();
            foreach (var x in RDMFacilityDb.BUILDINGS.buildings)
            {
                foreach (var note in x.notes)
                {
                    csvf3C.WriteField(x.recAddr.RecId);
                    csvf3C.WriteField(note);
                    csvf3C.NextRecord();
                }
            }
            csvf3C.Flush();
            fs3C.Dispose();

            var fs4 = File.CreateText(folder + "\\departments.csv");
            // departments.csv has three columns: the RecId, the description reference and the
            // department name.
            var csvf4 = new CsvWriter(fs4, cultureToUse);
            csvf4.WriteField("ID");
            csvf4.WriteField("DescriptionId");
            csvf4.WriteField("DepartmentName");
            csvf4.NextRecord();
            foreach (var x in RDMFacilityDb.DEPARTMENTS.departments)
            {
                csvf4.WriteField(x.recAddr.RecId);
                csvf4.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf4.WriteField(x.department_name);
                csvf4.NextRecord();
            }
            csvf4.Flush();
            fs4.Dispose();
            // department_notes record
            var fs4A = File.CreateText(folder + "\\department_notes.csv");
            // One row per department note, keyed by the department's RecId; departments without
            // notes add no rows.
            var csvf4A = new CsvWriter(fs4A, cultureToUse);
            csvf4A.WriteField("ID");
            csvf4A.WriteField("Note");
            csvf4A.NextRecord();
            foreach (var x in RDMFacilityDb.DEPARTMENTS.departments)
            {
                foreach (var note in x.notes)
                {
                    csvf4A.WriteField(x.recAddr.RecId);
                    csvf4A.WriteField(note);
                    csvf4A.NextRecord();
                }
            }
            csvf4A.Flush();
            fs4A.Dispose();

            var fs5 = File.CreateText(folder + "\\employees.csv");
            // employees.csv has nine columns. Four of them are references (type, title,
            // description and department), and each is blank when its RecId is not positive. The
            // name parts and employee_id are written raw.
            var csvf5 = new CsvWriter(fs5, cultureToUse);
            csvf5.WriteField("ID");
            csvf5.WriteField("EmployeeTypeID");
            csvf5.WriteField("EmployeeTitleID");
            csvf5.WriteField("DescriptionID");
            csvf5.WriteField("LastName");
            csvf5.WriteField("FirstName");
            csvf5.WriteField("MiddleInit");
            csvf5.WriteField("EmployeeID");
            csvf5.WriteField("DepartmentID");
            csvf5.NextRecord();
            foreach (var x in RDMFacilityDb.EMPLOYEES.employees)
            {
                csvf5.WriteField(x.recAddr.RecId);
                csvf5.WriteField(x.employee_type_dba.RecId > 0 ? x.employee_type_dba.RecId.ToString() : string.Empty);
                csvf5.WriteField(x.employee_title_dba.RecId > 0 ? x.employee_title_dba.RecId.ToString() : string.Empty);
                csvf5.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf5.WriteField(x.last_name);
                csvf5.WriteField(x.first_name);
                csvf5.WriteField(x.middle_init);
                // EmployeeID holds employee_id, a value stored on the record. It is separate from
                // the RecId in the first column, and the two need not match.
                csvf5.WriteField(x.employee_id);
                csvf5.WriteField(x.department_dba.RecId > 0 ? x.department_dba.RecId.ToString() : string.Empty);
                csvf5.NextRecord();
            }
            csvf5.Flush();
            fs5.Dispose();
            // employee_notes
            var fs5C = File.CreateText(folder + "\\employee_notes.csv");
            // One row per employee note, keyed by the employee's RecId.
            var csvf5C = new CsvWriter(fs5C, cultureToUse);
            csvf5C.WriteField("ID");
            csvf5C.WriteField("Note");
            csvf5C.NextRecord();
            foreach (var x in RDMFacilityDb.EMPLOYEES.employees)
            {
                foreach (var note in x.notes)
                {
                    csvf5C.WriteField(x.recAddr.RecId);
                    csvf5C.WriteField(note);
                    csvf5C.NextRecord();
                }
            }
            csvf5C.Flush();
            fs5C.Dispose();
            // employee types
            var fs5A = File.CreateText(folder + "\\employee_types.csv");
            // Each type is written as its RecId and name. employees.csv writes these RecIds in its
            // EmployeeTypeID column through employee_type_dba.
            var csvf5A = new CsvWriter(fs5A, cultureToUse);
            csvf5A.WriteField("ID");
            csvf5A.WriteField("EmployeeTypeName");
            csvf5A.NextRecord();
            foreach (var x in RDMFacilityDb.EMPLOYEE_TYPES.types)
            {
                csvf5A.WriteField(x.recAddr.RecId);
                csvf5A.WriteField(x.employee_type_name);
                csvf5A.NextRecord();
            }
            csvf5A.Flush();
            fs5A.Dispose();
            // employee titles
             var fs5B = File.CreateText(folder + "\\employee_titles.csv");
            // Same two-column shape as employee_types.csv. employees.csv fills EmployeeTitleID
            // from employee_title_dba.RecId.
            var csvf5B = new CsvWriter(fs5B, cultureToUse);
            csvf5B.WriteField("ID");
            csvf5B.WriteField("EmployeeTitleName");
            csvf5B.NextRecord();
            foreach (var x in RDMFacilityDb.EMPLOYEE_TITLES.titles)
            {
                csvf5B.WriteField(x.recAddr.RecId);
                csvf5B.WriteField(x.employee_title_name);
                csvf5B.NextRecord();
            }
            csvf5B.Flush();
            fs5B.Dispose();
            // employee deleted
            var fs5C1 = File.CreateText(folder + "\\employees_deleted.csv");
            // employees_deleted.csv has eleven columns. Most values come from the members ending
            // in _del, but the last column, DepartmentID, is read from department_dba.
            var csvf5C1 = new CsvWriter(fs5C1, cultureToUse);
            csvf5C1.WriteField("ID");
            csvf5C1.WriteField("EmployeeTypeIDDel");
            csvf5C1.WriteField("EmployeeTitleIDDel");
            csvf5C1.WriteField("DescriptionIDDel");
            csvf5C1.WriteField("LastNameDel");
            csvf5C1.WriteField("FirstNameDel");
            csvf5C1.WriteField("MiddleInitDel");
            csvf5C1.WriteField("EmployeeIDDel");
            csvf5C1.WriteField("EmployeeUIDDel");
            csvf5C1.WriteField("EmployeeDeletedDate");
            csvf5C1.WriteField("DepartmentID");
            csvf5C1.NextRecord();
            foreach (var x in RDMFacilityDb.EMPLOYEES_DELETED.employees)
            {
                csvf5C1.WriteField(x.recAddr.RecId);
                csvf5C1.WriteField(x.employee_type_dba_del.RecId > 0 ? x.employee_type_dba_del.RecId.ToString() : string.Empty);
                csvf5C1.WriteField(x.employee_title_dba_del.RecId > 0 ? x.employee_title_dba_del.RecId.ToString() : string.Empty);
                csvf5C1.WriteField(x.description_dba_del.RecId > 0 ? x.description_dba_del.RecId.ToString() : string.Empty);
                csvf5C1.WriteField(x.last_name_del);
                csvf5C1.WriteField(x.first_name_del);
                csvf5C1.WriteField(x.middle_init_del);
                csvf5C1.WriteField(x.employee_id_del);
                csvf5C1.WriteField(x.employee_uid_del);
                // The deletion date is passed to WriteField as is. Its text therefore comes from
                // CsvHelper under cultureToUse, and an unset value is written rather than blanked,
                // unlike the OOS dates further down.
                csvf5C1.WriteField(x.employee_deleted_date);
                csvf5C1.WriteField(x.department_dba.RecId > 0 ? x.department_dba.RecId.ToString() : string.Empty);
                csvf5C1.NextRecord();
            }
            csvf5C1.Flush();
            fs5C1.Dispose();
            // best_system
            var fs6 = File.CreateText(folder + "\\best_system.csv");
            // best_system.csv has eight columns. Two are references (keyway and GM master key),
            // and the three *_ix values and keystamp are written raw.
            var csvf6 = new CsvWriter(fs6, cultureToUse);
            csvf6.WriteField("ID");
            csvf6.WriteField("KeywayID");
            csvf6.WriteField("GmMasterKeyID");
            csvf6.WriteField("SystemName");
            csvf6.WriteField("SystemTypeIx");
            csvf6.WriteField("PinSizeIx");
            csvf6.WriteField("MarkIx");
            csvf6.WriteField("KeyStamp");
            csvf6.NextRecord();
            foreach (var x in RDMFacilityDb.BEST_SYSTEMS.best_systems)
            {
                csvf6.WriteField(x.recAddr.RecId);
                csvf6.WriteField(x.keyway_dba.RecId > 0 ? x.keyway_dba.RecId.ToString() : string.Empty);
                csvf6.WriteField(x.gm_masterkey_dba.RecId > 0 ? x.gm_masterkey_dba.RecId.ToString() : string.Empty);
                csvf6.WriteField(x.system_name);
                csvf6.WriteField(x.system_type_ix);
                csvf6.WriteField(x.pin_size_ix);
                csvf6.WriteField(x.mark_ix);
                csvf6.WriteField(x.keystamp);
                csvf6.NextRecord();
            }
            csvf6.Flush();
            fs6.Dispose();
            // keymarksel
            var fs7 = File.CreateText(folder + "\\keymark_sel.csv");
            // Each keymark selection row holds only its RecId and two references, the selected
            // master key and operating key, each blank when not positive.
            var csvf7 = new CsvWriter(fs7, cultureToUse);
            csvf7.WriteField("ID");
            csvf7.WriteField("SelMasterKeyID");
            csvf7.WriteField("SelOperKeyIDID");
            csvf7.NextRecord();
            foreach (var x in RDMFacilityDb.KEYMARK_SELS.keymark_sels)
            {
                csvf7.WriteField(x.recAddr.RecId);
                csvf7.WriteField(x.sel_masterkey_dba.RecId > 0 ? x.sel_masterkey_dba.RecId.ToString() : string.Empty);
                csvf7.WriteField(x.sel_operkey_dba.RecId > 0 ? x.sel_operkey_dba.RecId.ToString() : string.Empty);
                csvf7.NextRecord();
            }
            csvf7.Flush();
            fs7.Dispose();
            // best_key
            var fs7A = File.CreateText(folder + "\\best_key.csv");
            // best_key.csv has 13 columns: the RecId, four references (keymark, disposition,
            // product, description), then serial, uid, disposition and final-disposition values
            // and the out-of-service date.
            var csvf7A = new CsvWriter(fs7A, cultureToUse);
            csvf7A.WriteField("ID");
            csvf7A.WriteField("KeymarkID");
            csvf7A.WriteField("KeyDispositonID");
            csvf7A.WriteField("KeyProductID");
            csvf7A.WriteField("DescriptionID");
            csvf7A.WriteField("KeySerialNo");
            csvf7A.WriteField("KeySerialize");
            csvf7A.WriteField("KeyUID");
            csvf7A.WriteField("KeyDispositionUID");
            csvf7A.WriteField("KeyDispositionTypeID");
            csvf7A.WriteField("KeyOosDate");
            csvf7A.WriteField("KeyFinalDispUID");
            csvf7A.WriteField("KeyFinalDispTypeID");

            csvf7A.NextRecord();
            foreach (var x in RDMFacilityDb.BEST_KEYS.best_keys)
            {
                csvf7A.WriteField(x.recAddr.RecId);
                csvf7A.WriteField(x.keymark_dba.RecId > 0 ? x.keymark_dba.RecId.ToString() : string.Empty);
                csvf7A.WriteField(x.key_disposition_dba.RecId > 0 ? x.key_disposition_dba.RecId.ToString() : string.Empty);
                csvf7A.WriteField(x.key_product_dba.RecId > 0 ? x.key_product_dba.RecId.ToString() : string.Empty);
                csvf7A.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf7A.WriteField(x.key_serialno);
                csvf7A.WriteField(x.key_serialize);
                csvf7A.WriteField(x.key_uid);
                // The disposition uid and type here, and the final-disposition pair below, are
                // written raw, so a zero comes out as "0". cores.csv blanks the same kinds of
                // values when they are not positive.
                csvf7A.WriteField(x.key_disposition_uid);
                csvf7A.WriteField(x.key_disposition_type);
                // An out-of-service date above DateTime.MinValue is formatted as four-digit year,
                // month and day, then the 24-hour hour and the minute, with seconds dropped.
                // DateTime.MinValue becomes an empty cell. This text is built by DateTime
                // formatting before CsvHelper sees it, so cultureToUse plays no part in it.
                csvf7A.WriteField(x.key_oos_date > DateTime.MinValue ? x.key_oos_date.ToString("yyyy-MM-dd HH:mm") : string.Empty);
                csvf7A.WriteField(x.key_final_disp_uid);
                csvf7A.WriteField(x.key_final_disp_type);
                csvf7A.NextRecord();
            }
            csvf7A.Flush();
            fs7A.Dispose();
            // control_key
            var fs7B = File.CreateText(folder + "\\control_key.csv");
            // Each control key row links two keymark records, the control keymark and the series
            // keymark, by RecId, with the usual blank for non-positive ids.
            var csvf7B = new CsvWriter(fs7B, cultureToUse);
            csvf7B.WriteField("ID");
            csvf7B.WriteField("ControlKeymarkID");
            csvf7B.WriteField("SeriesKeymarkID");
            csvf7B.NextRecord();
            foreach (var x in RDMFacilityDb.CONTROL_KEYS.control_keys)
            {
                csvf7B.WriteField(x.recAddr.RecId);
                csvf7B.WriteField(x.control_keymark_dba.RecId > 0 ? x.control_keymark_dba.RecId.ToString() : string.Empty);
                csvf7B.WriteField(x.series_keymark_dba.RecId > 0 ? x.series_keymark_dba.RecId.ToString() : string.Empty);
                csvf7B.NextRecord();
            }
            csvf7B.Flush();
            fs7B.Dispose();
            // control_sel
            var fs7C = File.CreateText(folder + "\\control_sel.csv");
            // control_sel.csv is filled from COREMARK_SELS. SelMasterCoreID comes from
            // sel_mastercore_dba and SelOperCoreID from sel_opercore_dba.
            var csvf7C = new CsvWriter(fs7C, cultureToUse);
            csvf7C.WriteField("ID");
            csvf7C.WriteField("SelMasterCoreID");
            csvf7C.WriteField("SelOperCoreID");
            csvf7C.NextRecord();
            foreach (var x in RDMFacilityDb.COREMARK_SELS.coremark_sels)
            {
                csvf7C.WriteField(x.recAddr.RecId);
                csvf7C.WriteField(x.sel_mastercore_dba.RecId > 0 ? x.sel_mastercore_dba.RecId.ToString() : string.Empty);
                csvf7C.WriteField(x.sel_opercore_dba.RecId > 0 ? x.sel_opercore_dba.RecId.ToString() : string.Empty);
                csvf7C.NextRecord();
            }
            csvf7C.Flush();
            fs7C.Dispose();
            // keyways
            var fs8 = File.CreateText(folder + "\\keyways.csv");
            // Keyways are written as their RecId and name. best_system.csv fills KeywayID from
            // keyway_dba.RecId.
            var csvf8 = new CsvWriter(fs8, cultureToUse);
            csvf8.WriteField("ID");
            csvf8.WriteField("KeywayName");
            csvf8.NextRecord();
            foreach (var x in RDMFacilityDb.KEYWAYS.keyways)
            {
                csvf8.WriteField(x.recAddr.RecId);
                csvf8.WriteField(x.keyway_name);
                csvf8.NextRecord();
            }
            csvf8.Flush();
            fs8.Dispose();

            var fs9 = File.CreateText(folder + "\\cores.csv");
            // cores.csv has 12 columns, laid out like best_key.csv but without a description
            // reference.
            var csvf9 = new CsvWriter(fs9, cultureToUse);
            csvf9.WriteField("ID");
            csvf9.WriteField("CoremarkID");
            csvf9.WriteField("DispositionID");
            csvf9.WriteField("ProductID");
            csvf9.WriteField("CoreSerialNo");
            csvf9.WriteField("CoreSerialize");
            csvf9.WriteField("CoreUID");
            csvf9.WriteField("CoreDispositionUID");
            csvf9.WriteField("CoreDispositionTypeID");
            csvf9.WriteField("CoreOosDate");
            csvf9.WriteField("CoreFinalDispUID");
            csvf9.WriteField("CoreFinalDispTypeID");
            csvf9.NextRecord();
            foreach (var x in RDMFacilityDb.CORES.cores)
            {
                csvf9.WriteField(x.recAddr.RecId);
                csvf9.WriteField(x.coremark_dba.RecId > 0 ? x.coremark_dba.RecId.ToString() : string.Empty);
                csvf9.WriteField(x.core_disposition_dba.RecId > 0 ? x.core_disposition_dba.RecId.ToString() : string.Empty);
                csvf9.WriteField(x.core_product_dba.RecId > 0 ? x.core_product_dba.RecId.ToString() : string.Empty);
                csvf9.WriteField(x.core_serialno);
                csvf9.WriteField(x.core_serialize);
                csvf9.WriteField(x.core_uid);
                // In this file the disposition uid and type, and the final-disposition uid and
                // type, use the same positive check as references. A core_disposition_type of 0
                // becomes an empty cell, and 4 becomes "4".
                csvf9.WriteField(x.core_disposition_uid > 0 ? x.core_disposition_uid.ToString() : string.Empty);
                csvf9.WriteField(x.core_disposition_type > 0 ? x.core_disposition_type.ToString() : string.Empty );
                // Same out-of-service date rule as best_key.csv: a value above DateTime.MinValue
                // is formatted down to the minute, and DateTime.MinValue gives an empty cell.
                csvf9.WriteField(x.core_oos_date > DateTime.MinValue ? x.core_oos_date.ToString("yyyy-MM-dd HH:mm") : string.Empty);
                csvf9.WriteField(x.core_final_disp_uid > 0 ? x.core_final_disp_uid.ToString() : string.Empty);
                csvf9.WriteField(x.core_final_disp_type > 0 ? x.core_final_disp_type.ToString() : string.Empty);
                csvf9.NextRecord();
            }
            csvf9.Flush();
            fs9.Dispose();
            // records cores_notes
            var fs9A = File.CreateText(folder + "\\core_notes.csv");
            // One row per core note, keyed by the core's RecId; cores without notes contribute
            // nothing.
            var csvf9A = new CsvWriter(fs9A, cultureToUse);
            csvf9A.WriteField("ID");
            csvf9A.WriteField("Note");
            csvf9A.NextRecord();
            foreach (var x in RDMFacilityDb.CORES.cores)
            {
                foreach (var note in x.notes)
                {
                    csvf9A.WriteField(x.recAddr.RecId);
                    csvf9A.WriteField(note);
                    csvf9A.NextRecord();
                }
            }
            csvf9A.Flush();
            fs9A.Dispose();
            // keyring
            var fs10 = File.CreateText(folder + "\\keyrings.csv");
            // keyrings.csv has eight columns. The description and disposition references are
            // blanked when not positive, while keyring_id, keyring_uid and the disposition uid and
            // type are written raw, so a zero shows as "0".
            var csvf10 = new CsvWriter(fs10, cultureToUse);
            csvf10.WriteField("ID");
            csvf10.WriteField("DescriptionID");
            csvf10.WriteField("DispositionID");
            csvf10.WriteField("KeyringID");
            csvf10.WriteField("KeyringUID");
            csvf10.WriteField("DispostionUID");
            csvf10.WriteField("DispositionType");
            csvf10.WriteField("KeyringOosDate");
            csvf10.NextRecord();
            foreach (var x in RDMFacilityDb.KEYRINGS.keyRings)
            {
                csvf10.WriteField(x.recAddr.RecId);
                csvf10.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf10.WriteField(x.keyring_disposition_dba.RecId > 0 ? x.keyring_disposition_dba.RecId.ToString() : string.Empty);
                csvf10.WriteField(x.keyring_id);
                csvf10.WriteField(x.keyring_uid);
                csvf10.WriteField(x.keyring_disposition_uid);
                csvf10.WriteField(x.keyring_disposition_type);
                // Keyrings whose out-of-service date is DateTime.MinValue get an empty
                // KeyringOosDate cell; any later date is formatted down to the minute.
                csvf10.WriteField(x.keyring_oos_date > DateTime.MinValue ? x.keyring_oos_date.ToString("yyyy-MM-dd HH:mm") : string.Empty);
                csvf10.NextRecord();
            }
            csvf10.Flush();
            fs10.Dispose();
            // keyring_notes
            var fs10A = File.CreateText(folder + "\\keyring_notes.csv");
            // One row per keyring note, keyed by the keyring's RecId.
            var csvf10A = new CsvWriter(fs10A, cultureToUse);
            csvf10A.WriteField("ID");
            csvf10A.WriteField("Note");
            csvf10A.NextRecord();
            foreach (var x in RDMFacilityDb.KEYRINGS.keyRings)
            {
                foreach (var note in x.notes)
                {
                    csvf10A.WriteField(x.recAddr.RecId);
                    csvf10A.WriteField(note);
                    csvf10A.NextRecord();
                }
            }
            csvf10A.Flush();
            fs10A.Dispose();
            // best_locks
            var fs12 = File.CreateText(folder + "\\best_locks.csv");
            // best_locks.csv has ten columns. Three references (description, disposition, product)
            // are blanked when not positive. The serial values, uid and disposition uid and type
            // are written raw, and the OOS date follows the DateTime.MinValue rule.
            var csvf12 = new CsvWriter(fs12, cultureToUse);
            csvf12.WriteField("ID");
            csvf12.WriteField("DescriptionID");
            csvf12.WriteField("DispositionID");
            csvf12.WriteField("ProductID");
            csvf12.WriteField("LockSerialNo");
            csvf12.WriteField("LockSerialize");
            csvf12.WriteField("LockUID");
            csvf12.WriteField("LockDispositionUID");
            csvf12.WriteField("LockDispositionTypeID");
            csvf12.WriteField("LockOosDate");
            csvf12.NextRecord();
            foreach (var x in RDMFacilityDb.BEST_LOCKS.best_locks)
            {
                csvf12.WriteField(x.recAddr.RecId);
                csvf12.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf12.WriteField(x.lock_disposition_dba.RecId > 0 ? x.lock_disposition_dba.RecId.ToString() : string.Empty);
                csvf12.WriteField(x.lock_product_dba.RecId > 0 ? x.lock_product_dba.RecId.ToString() : string.Empty);
                csvf12.WriteField(x.lock_serialno);
                csvf12.WriteField(x.lock_serialize);
                csvf12.WriteField(x.lock_uid);
                csvf12.WriteField(x.lock_disposition_uid);
                csvf12.WriteField(x.lock_disposition_type);
                csvf12.WriteField(x.lock_oos_date > DateTime.MinValue ? x.lock_oos_date.ToString("yyyy-MM-dd HH:mm") : string.Empty);
                csvf12.NextRecord();
            }
            csvf12.Flush();
            fs12.Dispose();
            // doors
            var fs13 = File.CreateText(folder + "\\doors.csv");
            // doors.csv has seven columns. The description, door type and building references
            // follow the positive-RecId rule, and door_number, area and door_uid are written as
            // stored. BuildingID is the last column in both the header and the row.
            var csvf13 = new CsvWriter(fs13, cultureToUse);
            csvf13.WriteField("ID");
            csvf13.WriteField("DescriptionID");
            csvf13.WriteField("DoorTypeID");
            csvf13.WriteField("DoorNumber");
            csvf13.WriteField("Area");
            csvf13.WriteField("DoorUID");
            csvf13.WriteField("BuildingID");
            csvf13.NextRecord();
            foreach (var x in RDMFacilityDb.DOORS.doors)
            {
                csvf13.WriteField(x.recAddr.RecId);
                csvf13.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf13.WriteField(x.door_type_dba.RecId > 0 ? x.door_type_dba.RecId.ToString() : string.Empty);
                csvf13.WriteField(x.door_number);
                csvf13.WriteField(x.area);
                csvf13.WriteField(x.door_uid);
                csvf13.WriteField(x.building_dba.RecId > 0 ? x.building_dba.RecId.ToString() : string.Empty);
                csvf13.NextRecord();
            }
            csvf13.Flush();
            fs13.Dispose();
            // doors_notes
            var fs13A = File.CreateText(folder + "\\door_notes.csv");
            // One row per door note, keyed by the door's RecId.
            var csvf13A = new CsvWriter(fs13A, cultureToUse);
            csvf13A.WriteField("ID");
            csvf13A.WriteField("NOTE");
            csvf13A.NextRecord();
            foreach (var x in RDMFacilityDb.DOORS.doors)
            {
                foreach (var note in x.notes)
                {
                    csvf13A.WriteField(x.recAddr.RecId);
                    csvf13A.WriteField(note);
                    csvf13A.NextRecord();
                }
            }
            csvf13A.Flush();
            fs13A.Dispose();
            // doors_notes done
            var fs13B = File.CreateText(folder + "\\door_types.csv");
            // Door types are written as their RecId and name. doors.csv fills DoorTypeID from
            // door_type_dba and doors_deleted.csv fills DoorTypeIDDel from door_type_dba_del.
            var csvf13B = new CsvWriter(fs13B, cultureToUse);
            csvf13B.WriteField("ID");
            csvf13B.WriteField("DoorTypeName");
            csvf13B.NextRecord();
            foreach (var x in RDMFacilityDb.DOOR_TYPES.door_types)
            {
                csvf13B.WriteField(x.recAddr.RecId);
                csvf13B.WriteField(x.door_type_name);
                csvf13B.NextRecord();
            }
            csvf13B.Flush();
            fs13B.Dispose();
            // doors_deleted
            var fs13C = File.CreateText(folder + "\\doors_deleted.csv");
            // doors_deleted.csv has eight columns. The description and door type references come
            // from the _del members, while BuildingID comes from building_dba. door_deleted_date
            // is written raw, so an unset value is not blanked.
            var csvf13C = new CsvWriter(fs13C, cultureToUse);
            csvf13C.WriteField("ID");
            csvf13C.WriteField("DescriptionIDDel");
            csvf13C.WriteField("DoorTypeIDDel");
            csvf13C.WriteField("DoorNumberDel");
             csvf13C.WriteField("AreaDel");
             csvf13C.WriteField("DoorUIDDel");
             csvf13C.WriteField("DoorDeletedDate");
              csvf13C.WriteField("BuildingID");
            csvf13C.NextRecord();
            foreach (var x in RDMFacilityDb.DOORS_DELETED.doors)
            {
                csvf13C.WriteField(x.recAddr.RecId);
                csvf13C.WriteField(x.description_dba_del.RecId > 0 ? x.description_dba_del.RecId.ToString() : string.Empty);
                csvf13C.WriteField(x.door_type_dba_del.RecId > 0 ? x.door_type_dba_del.RecId.ToString() : string.Empty);
                csvf13C.WriteField(x.door_number_del);
                csvf13C.WriteField(x.area_del);
                csvf13C.WriteField(x.door_uid_del);
                csvf13C.WriteField(x.door_deleted_date);
                csvf13C.WriteField(x.building_dba.RecId > 0 ? x.building_dba.RecId.ToString() : string.Empty);
                csvf13C.NextRecord();
            }
            csvf13C.Flush();
            fs13C.Dispose();
            // products
            var fs14 = File.CreateText(folder + "\\facility_products.csv");
            // facility_products.csv is filled from RDMFacilityDb.FACILITY_PRODUCTS and holds each
            // product's RecId and name.
            var csvf14 = new CsvWriter(fs14, cultureToUse);
            csvf14.WriteField("ID");
            csvf14.WriteField("ProductName");
            csvf14.NextRecord();
            foreach (var x in RDMFacilityDb.FACILITY_PRODUCTS.facility_products)
            {
                csvf14.WriteField(x.recAddr.RecId);
                csvf14.WriteField(x.product_name);
                csvf14.NextRecord();
            }
            csvf14.Flush();
            fs14.Dispose();
            // products_notes
            var fs14A = File.CreateText(folder + "\\facility_product_notes.csv");
            // One row per product note, keyed by the product's RecId.
            var csvf14A = new CsvWriter(fs14A, cultureToUse);
            csvf14A.WriteField("ID");
            csvf14A.WriteField("NOTE");
            csvf14A.NextRecord();
            foreach (var x in RDMFacilityDb.FACILITY_PRODUCTS.facility_products)
            {
                foreach (var note in x.notes)
                {
                    csvf14A.WriteField(x.recAddr.RecId);
                    csvf14A.WriteField(note);
                    csvf14A.NextRecord();
                }
            }
            csvf14A.Flush();
            fs14A.Dispose();
            // facility_user
            var fs15 = File.CreateText(folder + "\\facility_users.csv");
            // Facility users are written as their RecId and login only. histories.csv fills its
            // UserID column from user_dba.RecId.
            var csvf15 = new CsvWriter(fs15, cultureToUse);
            csvf15.WriteField("ID");
            csvf15.WriteField("UserLogin");
            csvf15.NextRecord();
            foreach (var x in RDMFacilityDb.FACILITY_USERS.facility_users)
            {
                csvf15.WriteField(x.recAddr.RecId);
                csvf15.WriteField(x.user_login);
                csvf15.NextRecord();
            }
            csvf15.Flush();
            fs15.Dispose();
            // facility_user_notes
            var fs15A = File.CreateText(folder + "\\facility_user_notes.csv");
            // One row per user note, keyed by the user's RecId.
            var csvf15A = new CsvWriter(fs15A, cultureToUse);
            csvf15A.WriteField("ID");
            csvf15A.WriteField("NOTE");
            csvf15A.NextRecord();
            foreach (var x in RDMFacilityDb.FACILITY_USERS.facility_users)
            {
                foreach (var note in x.notes)
                {
                    csvf15A.WriteField(x.recAddr.RecId);
                    csvf15A.WriteField(note);
                    csvf15A.NextRecord();
                }
            }
            csvf15A.Flush();
            fs15A.Dispose();
            // losts
            var fs16 = File.CreateText(folder + "\\losts.csv");
            // losts.csv, stolens.csv, destroyeds.csv and unassigned.csv share one two-column
            // shape: the record's RecId and its description reference, blank when that RecId is
            // not positive.
            var csvf16 = new CsvWriter(fs16, cultureToUse);
            csvf16.WriteField("ID");
            csvf16.WriteField("DescriptionID");
            csvf16.NextRecord();
            foreach (var x in RDMFacilityDb.LOSTS.losts)
            {
                csvf16.WriteField(x.recAddr.RecId);
                csvf16.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf16.NextRecord();
            }
            csvf16.Flush();
            fs16.Dispose();
            // stolens
            var fs17 = File.CreateText(folder + "\\stolens.csv");
            // Same shape as losts.csv, filled from STOLENS.
            var csvf17 = new CsvWriter(fs17, cultureToUse);
            csvf17.WriteField("ID");
            csvf17.WriteField("DescriptionID");
            csvf17.NextRecord();
            foreach (var x in RDMFacilityDb.STOLENS.stolens)
            {
                csvf17.WriteField(x.recAddr.RecId);
                csvf17.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf17.NextRecord();
            }
            csvf17.Flush();
            fs17.Dispose();
            // destroyeds
            var fs18 = File.CreateText(folder + "\\destroyeds.csv");
            // Same shape as losts.csv, filled from DESTROYEDS.
            var csvf18 = new CsvWriter(fs18, cultureToUse);
            csvf18.WriteField("ID");
            csvf18.WriteField("DescriptionID");
            csvf18.NextRecord();
            foreach (var x in RDMFacilityDb.DESTROYEDS.destroyeds)
            {
                csvf18.WriteField(x.recAddr.RecId);
                csvf18.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf18.NextRecord();
            }
            csvf18.Flush();
            fs18.Dispose();
            // unassigneds
            var fs19 = File.CreateText(folder + "\\unassigned.csv");
            // Same shape as losts.csv. The rows come from UNASSIGNEDS, but the file is named
            // unassigned.csv.
            var csvf19 = new CsvWriter(fs19, cultureToUse);
            csvf19.WriteField("ID");
            csvf19.WriteField("DescriptionID");
            csvf19.NextRecord();
            foreach (var x in RDMFacilityDb.UNASSIGNEDS.unassigneds)
            {
                csvf19.WriteField(x.recAddr.RecId);
                csvf19.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf19.NextRecord();
            }
            csvf19.Flush();
            fs19.Dispose();
            //histories
            var fs20 = File.CreateText(folder + "\\histories.csv");
            // histories.csv has twelve columns. Only the item, to and user references get the
            // positive-RecId check. The three date values and the comment are passed to WriteField
            // as is, so CsvHelper formats the dates under cultureToUse and unset dates are written
            // rather than blanked.
            var csvf20 = new CsvWriter(fs20, cultureToUse);
            csvf20.WriteField("ID");
            csvf20.WriteField("ItemID");
            csvf20.WriteField("ToID");
            csvf20.WriteField("UserID");
            csvf20.WriteField("DatetimeWhen");
            csvf20.WriteField("DateReturn");
            csvf20.WriteField("DateDue");
            csvf20.WriteField("Comment");
            csvf20.WriteField("ItemParentID");
            csvf20.WriteField("ItemParentType");
            csvf20.WriteField("ToParentID");
            csvf20.WriteField("ToParentType");
            csvf20.NextRecord();
            foreach (var x in RDMFacilityDb.HISTORY_RECS.history_recs)
            {
                csvf20.WriteField(x.recAddr.RecId);
                csvf20.WriteField(x.item_dba.RecId > 0 ? x.item_dba.RecId.ToString() : string.Empty);
                csvf20.WriteField(x.to_dba.RecId > 0 ? x.to_dba.RecId.ToString() : string.Empty);
                csvf20.WriteField(x.user_dba.RecId > 0 ? x.user_dba.RecId.ToString() : string.Empty);
                csvf20.WriteField(x.datetime_when);
                csvf20.WriteField(x.date_return);
                csvf20.WriteField(x.date_due);
                csvf20.WriteField(x.comment);
                // The parent id and type pairs are written raw, so a zero item_parentid appears as
                // "0". The *_dba columns above appear empty in the same case.
                csvf20.WriteField(x.item_parentid);
                csvf20.WriteField(x.item_parenttype);
                csvf20.WriteField(x.to_parentid);
                csvf20.WriteField(x.to_parenttype);
                csvf20.NextRecord();
            }
            csvf20.Flush();
            fs20.Dispose();
            // masterkeys
            var fs21 = File.CreateText(folder + "\\masterkeys.csv");
            // masterkeys.csv has three columns: the RecId, then best_system_dba and is_master_dba
            // written by the positive-RecId rule.
            var csvf21 = new CsvWriter(fs21, cultureToUse);
            csvf21.WriteField("ID");
            csvf21.WriteField("BestSystemID");
            csvf21.WriteField("IsMasterID");
            csvf21.NextRecord();
            foreach (var x in RDMFacilityDb.MASTERKEYS.masterkeys)
            {
                csvf21.WriteField(x.recAddr.RecId);
                csvf21.WriteField(x.best_system_dba.RecId > 0 ? x.best_system_dba.RecId.ToString() : string.Empty);
                csvf21.WriteField(x.is_master_dba.RecId > 0 ? x.is_master_dba.RecId.ToString() : string.Empty);
                csvf21.NextRecord();
            }
            csvf21.Flush();
            fs21.Dispose();
            // keymarks
            var fs22 = File.CreateText(folder + "\\keymarks.csv");
            // keymarks.csv has seven columns. KeymarkStatusID, KeymarkSystemID and MasterkeyID are
            // references. KeymarkID holds keymark_id, a value stored on the record, and keycut and
            // level_ix are also written as stored.
            var csvf22 = new CsvWriter(fs22, cultureToUse);
            csvf22.WriteField("ID");
            csvf22.WriteField("KeymarkStatusID");
            csvf22.WriteField("KeymarkSystemID");
            csvf22.WriteField("KeymarkID");
            csvf22.WriteField("Keycut");
            csvf22.WriteField("LevelIx");
            csvf22.WriteField("MasterkeyID");
            csvf22.NextRecord();
            foreach (var x in RDMFacilityDb.KEYMARKS.keymarks)
            {
                csvf22.WriteField(x.recAddr.RecId);
                csvf22.WriteField(x.keymark_status_dba.RecId > 0 ? x.keymark_status_dba.RecId.ToString() : string.Empty);
                csvf22.WriteField(x.keymark_system_dba.RecId > 0 ? x.keymark_system_dba.RecId.ToString() : string.Empty);
                csvf22.WriteField(x.keymark_id);
                csvf22.WriteField(x.keycut);
                csvf22.WriteField(x.level_ix);
                csvf22.WriteField(x.masterkey_dba.RecId > 0 ? x.masterkey_dba.RecId.ToString() : string.Empty);
                csvf22.NextRecord();
            }
            csvf22.Flush();
            fs22.Dispose();
            // coremarks
            var fs23 = File.CreateText(folder + "\\coremarks.csv");
            // coremarks.csv has three columns. CoremarkID is the stored coremark_id value, but
            // KeymarkID here is the RecId of the keymark_id_dba reference. The same header
            // therefore means a stored value in keymarks.csv and a RecId in this file.
            var csvf23 = new CsvWriter(fs23, cultureToUse);
            csvf23.WriteField("ID");
            csvf23.WriteField("CoremarkID");
            csvf23.WriteField("KeymarkID");
            csvf23.NextRecord();
            foreach (var x in RDMFacilityDb.COREMARKS.coremarks)
            {
                csvf23.WriteField(x.recAddr.RecId);
                csvf23.WriteField(x.coremark_id);
                csvf23.WriteField(x.keymark_id_dba.RecId > 0 ? x.keymark_id_dba.RecId.ToString() : string.Empty);
                csvf23.NextRecord();
            }
            csvf23.Flush();
            fs23.Dispose();
            // cabinets
            var fs100 = File.CreateText(folder + "\\cabinets.csv");
            // cabinets.csv holds each cabinet's RecId, description reference and name. hooks.csv
            // and hooks_deleted.csv refer back to these RecIds through CabinetID.
            var csvf100 = new CsvWriter(fs100, cultureToUse);
            csvf100.WriteField("ID");
            csvf100.WriteField("DescriptionID");
            csvf100.WriteField("CabinetName");
            csvf100.NextRecord();
            foreach (var x in RDMFacilityDb.CABINETS.cabinets)
            {
                csvf100.WriteField(x.recAddr.RecId);
                csvf100.WriteField(x.description_dba.RecId > 0 ? x.description_dba.RecId.ToString() : string.Empty);
                csvf100.WriteField(x.cabinet_name);
                csvf100.NextRecord();
            }
            csvf100.Flush();
            fs100.Dispose();
            // cabinets_notes
            var fs100A = File.CreateText(folder + "\\cabinet_notes.csv");
            // One row per cabinet note, keyed by the cabinet's RecId.
            var csvf100A = new CsvWriter(fs100A, cultureToUse);
            csvf100A.WriteField("ID");
            csvf100A.WriteField("Note");
            csvf100A.NextRecord();
            foreach (var x in RDMFacilityDb.CABINETS.cabinets)
            {
                foreach (var note in x.notes)
                {
                    csvf100A.WriteField(x.recAddr.RecId);
                    csvf100A.WriteField(note);
                    csvf100A.NextRecord();
                }
            }
            csvf100A.Flush();
            fs100A.Dispose();
            // cabinets_notes done
            //hooks
            var fs101 = File.CreateText(folder + "\\hooks.csv");
            // hooks.csv has five columns. HookDescription is hook_description written as stored
            // text, not a description reference, so it is never blanked. CabinetID follows the
            // positive-RecId rule.
            var csvf101 = new CsvWriter(fs101, cultureToUse);
            csvf101.WriteField("ID");
            csvf101.WriteField("HookName");
            csvf101.WriteField("HookDescription");
            csvf101.WriteField("HookUID");
            csvf101.WriteField("CabinetID");
            csvf101.NextRecord();
            foreach (var x in RDMFacilityDb.HOOKS.hooks)
            {
                csvf101.WriteField(x.recAddr.RecId);
                csvf101.WriteField(x.hook_name);
                csvf101.WriteField(x.hook_description);
                csvf101.WriteField(x.hook_uid);
                csvf101.WriteField(x.cabinet_dba.RecId > 0 ? x.cabinet_dba.RecId.ToString() : string.Empty);
                csvf101.NextRecord();
            }
            csvf101.Flush();
            fs101.Dispose();
            // hooks notes
            var fs101A = File.CreateText(folder + "\\hooks_notes.csv");
            // One row per hook note, keyed by the hook's RecId.
            var csvf101A = new CsvWriter(fs101A, cultureToUse);
            csvf101A.WriteField("ID");
            csvf101A.WriteField("NOTE");
            csvf101A.NextRecord();
            foreach (var x in RDMFacilityDb.HOOKS.hooks)
            {
                foreach (var note in x.notes)
                {
                    csvf101A.WriteField(x.recAddr.RecId);
                    csvf101A.WriteField(note);
                    csvf101A.NextRecord();
                }
            }
            csvf101A.Flush();
            fs101A.Dispose();
            // hook_deleted
            var fs101B = File.CreateText(folder + "\\hooks_deleted.csv");
            // hooks_deleted.csv mirrors hooks.csv, using the _del members plus a raw
            // hook_deleted_date column. CabinetID still comes from cabinet_dba.
            var csvf101B = new CsvWriter(fs101B, cultureToUse);
            csvf101B.WriteField("ID");
            csvf101B.WriteField("HookNameDel");
            csvf101B.WriteField("HookDescriptionDel");
            csvf101B.WriteField("HookUIDDel");
            csvf101B.WriteField("HookDeletedDate");
            csvf101B.WriteField("CabinetID");
            csvf101B.NextRecord();
            foreach (var x in RDMFacilityDb.HOOKS_DELETED.hooks_deleted)
            {
                csvf101B.WriteField(x.recAddr.RecId);
                csvf101B.WriteField(x.hook_name_del);
                csvf101B.WriteField(x.hook_description_del);
                csvf101B.WriteField(x.hook_uid_del);
                csvf101B.WriteField(x.hook_deleted_date);
                csvf101B.WriteField(x.cabinet_dba.RecId > 0 ? x.cabinet_dba.RecId.ToString() : string.Empty);
                csvf101B.NextRecord();
            }
            csvf101B.Flush();
            fs101B.Dispose();
            // hook_deleted notes
            var fs101C = File.CreateText(folder + "\\hooks_deleted_notes.csv");
            // One row per note on a deleted hook, keyed by that deleted record's RecId.
            var csvf101C = new CsvWriter(fs101C, cultureToUse);
            csvf101C.WriteField("ID");
            csvf101C.WriteField("NOTE");
            csvf101C.NextRecord();
            foreach (var x in RDMFacilityDb.HOOKS_DELETED.hooks_deleted)
            {
                foreach (var note in x.notes)
                {
                    csvf101C.WriteField(x.recAddr.RecId);
                    csvf101C.WriteField(note);
                    csvf101C.NextRecord();
                }
            }
            csvf101C.Flush();
            fs101C.Dispose();
            // hooks_deleted done
            // keymark_statuses
            var fs102 = File.CreateText(folder + "\\keymark_statuses.csv");
            // Keymark statuses are written as their RecId and name. keymarks.csv fills
            // KeymarkStatusID from keymark_status_dba.RecId.
            var csvf102 = new CsvWriter(fs102, cultureToUse);
            csvf102.WriteField("ID");
            csvf102.WriteField("KeymarkStatusName");
            csvf102.NextRecord();
            foreach (var x in RDMFacilityDb.KEYMARK_STATUSES.keymark_statuses)
            {
                csvf102.WriteField(x.recAddr.RecId);
                csvf102.WriteField(x.keymark_status_name);
                csvf102.NextRecord();
            }
            csvf102.Flush();
            // If nothing has thrown by this point, all 47 files have been flushed and closed.
            fs102.Dispose();
        }
    }
}
