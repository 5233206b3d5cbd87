/*
 * Copies the in-memory product and site records exposed by RDMProductDb and RDMSiteDb into SQL
 * Server tables of one named database. CreateTables sends a single batch of CREATE TABLE
 * statements. WriteDataToSQL then builds one DataTable per target table, adds a row per record (or
 * per note), and passes each table to WriteDataToDatabase, which bulk-copies it and then empties
 * it. WriteDataToSQL stores its partial connection string in a static field that
 * WriteDataToDatabase reads, so that field must be set before any bulk copy; CreateTables takes
 * its connection string from the app settings instead. Tables are written one after another with
 * no enclosing transaction.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Serilog;

namespace RDMExporterWriters
{
 public class Product_Site_DatabaseToSQL
 {
  /// <summary>
  /// Shared by all instances and both static methods; it starts empty and each WriteDataToSQL call
  /// overwrites it. The database is appended to it, so "Data Source=srv;Integrated Security=true"
  /// with DBName "Site1" becomes "Data Source=srv;Integrated Security=true;Initial Catalog=Site1".
  /// </summary>
  public static string ste_PartialConnectionString = "";
  /// <summary>
  /// Bulk-copies every row of Data into SQLTable of DBName. No ColumnMappings are added, so
  /// SqlBulkCopy matches columns by position: the DataTable's column order must follow the table's
  /// column order in CreateTables, and column names are not compared.
  /// </summary>
  static public void WriteDataToDatabase(DataTable Data, string DBName, string SQLTable)
  {
   // If WriteDataToSQL has not set the static field yet, only the Initial Catalog part reaches
   // SqlConnection.
   using (var connection = new SqlConnection(ste_PartialConnectionString + ";Initial Catalog=" + DBName))
   {
    try
    {
     Log.Information("Product_Site: BULKCOPY :: " + SQLTable);
     using SqlBulkCopy sbc = new SqlBulkCopy(connection);
     // The name is passed unchanged, so it must name a table that already exists in DBName.
     sbc.DestinationTableName = SQLTable;
     // SqlBulkCopy was built on the closed connection; it only needs the connection open by the
     // time WriteToServer runs.
     connection.Open();
     // A DataTable with no rows, such as a notes table when no record has notes, sends nothing and
     // does not fail.
     sbc.WriteToServer(Data);
     connection.Close();
    }
    catch (Exception ex)
    {
     // The error path prints a blank console line, logs the message, and rethrows with the
     // original stack trace, so the caller still sees the failure and the Clear below is skipped.
     Console.WriteLine();
     Log.Information("Product_Site: BULKCOPY ERROR : "+ex.Message);
     throw;
    }
   }
    
   // Reached only after a successful copy; it removes the rows but keeps the columns.
   Data.Clear();
  }
  /// <summary>
  /// Creates all ten target tables in DBName in one batch. None has a key or constraint, so
  /// duplicate IDs and NULLs are accepted. Because each statement is a plain CREATE TABLE, running
  /// this again against a database that already holds these tables makes SQL Server raise an error.
  /// </summary>
  static public void CreateTables(string DBName)
  {
   StringBuilder sb = new StringBuilder();
   // Closing brackets are doubled so the name stays inside the quoted identifier: "Site]1" becomes
   // "[Site]]1]". A null name is turned into an empty one.
   sb.Append("USE [" + (DBName ?? "").Replace("]", "]]") + "];");
   // The column order in each statement here is the order the matching DataTable in WriteDataToSQL
   // must use, because the bulk copy maps by position.
   sb.Append("CREATE TABLE products (ID int,ManufacturerID int,DescriptionID int,NumCores int,ProductName varchar(50),ProductTypeIX int);");
   sb.Append("CREATE TABLE products_notes (ID int,Note varchar(max));");
   sb.Append("CREATE TABLE product_descriptions (ID int,Description varchar(50));");
   sb.Append("CREATE TABLE manufacturers (ID int,ManufacturerName varchar(50));");
   sb.Append("CREATE TABLE sites (ID int,DescriptionID int,InstallDate varchar(30),SerialNo varchar(30),CustomerName varchar(50),Address1 varchar(50),Address2 varchar(50),City varchar(50),State varchar(50),Zip varchar(20),Country varchar(50),Contact1Name varchar(50),Contact1Phone varchar(50),Contact1Fax varchar(50),Contact2Name varchar(50),Contact2Phone varchar(50),Contact2Fax varchar(50));");
   sb.Append("CREATE TABLE facilities (ID int,FacilityName varchar(50),DatabasePath varchar(50));");
   // Privileges and ToolUse are bigint because the DataTable fills them as UInt32, whose maximum
   // of 4294967295 exceeds the int maximum of 2147483647.
   sb.Append("CREATE TABLE users (ID int,Privileges bigint,ToolUse bigint,DescriptionID int,CurrentFacilityID int,Login varchar(50),Password varchar(50),UseColor int,PERMIT_BUILDING bit,PERMIT_CABINET bit,PERMIT_CORE bit,PERMIT_COREMARK bit,PERMIT_DEPT bit,PERMIT_DISPLACED bit,PERMIT_DOOR bit,PERMIT_EMPLOYEE bit,PERMIT_FACILITY bit,PERMIT_HOOK bit,PERMIT_KEY_CARD bit,PERMIT_KEYMARK bit,PERMIT_KEYRING bit,PERMIT_LOCK bit,PERMIT_MASTERKEY bit,PERMIT_PRODUCT bit,PERMIT_REPORTS bit,PERMIT_SITE bit,PERMIT_UNASSIGNED bit,PERMIT_USER bit,PERMIT_SUPER_USER bit,PERMIT_VIEW_CODES bit,PERMIT_UPDATE bit,PERMIT_TRANSACTIONS bit,PERMIT_PIN_CALC bit,PERMIT_VIEW_MASTER_CODES bit,PERMIT_UPDATE_SOME bit,PERMIT_TRANSACTIONS_SOME bit,PERMIT_TRANS_RPT bit,PERMIT_UPDATE_BUILDING bit,PERMIT_UPDATE_CABINET bit,PERMIT_UPDATE_CORE bit,PERMIT_UPDATE_COREMARK bit,PERMIT_UPDATE_DEPT bit,PERMIT_UPDATE_DISPLACED bit,PERMIT_UPDATE_DOOR bit,PERMIT_UPDATE_EMPLOYEE bit,PERMIT_UPDATE_FACILITY bit,PERMIT_UPDATE_HOOK bit,PERMIT_UPDATE_KEY bit,PERMIT_UPDATE_KEYMARK bit,PERMIT_UPDATE_KEYRING bit,PERMIT_UPDATE_LOCK bit,PERMIT_UPDATE_MASTERKEY bit,PERMIT_UPDATE_PRODUCT bit,PERMIT_UPDATE_REPORTS bit,PERMIT_UPDATE_SITE bit,PERMIT_UPDATE_UNASSIGNED bit,PERMIT_UPDATE_USER bit,PERMIT_TRANS_BUILDING bit,PERMIT_TRANS_CABINET bit,PERMIT_TRANS_CORE bit,PERMIT_TRANS_COREMARK bit,PERMIT_TRANS_DEPT bit,PERMIT_TRANS_DISPLACED bit,PERMIT_TRANS_DOOR bit,PERMIT_TRANS_EMPLOYEE bit,PERMIT_TRANS_FACILITY bit,PERMIT_TRANS_HOOK bit,PERMIT_TRANS_KEY bit,PERMIT_TRANS_KEYMARK bit,PERMIT_TRANS_KEYRING bit,PERMIT_TRANS_LOCK bit,PERMIT_TRANS_MASTERKEY bit,PERMIT_TRANS_PRODUCT bit,PERMIT_TRANS_REPORTS bit,PERMIT_TRANS_SITE bit,PERMIT_TRANS_UNASSIGNED bit,PERMIT_TRANS_USER BIT);");
   sb.Append("CREATE TABLE site_descriptions (ID int,Description varchar(50));");
   sb.Append("CREATE TABLE site_notes (ID int,Note varchar(max));");
   sb.Append("CREATE TABLE facility_user_notes (FacilityID int,ID int,Note varchar(max));");
   // This connection string comes from the PartialConnectionString app setting, not from the
   // static field. The database is selected twice, once by Initial Catalog and once by the USE at
   // the start of the batch.
   using (var connection = new SqlConnection(ConfigurationManager.AppSettings["PartialConnectionString"] + ";Initial Catalog=" + DBName))
   {
    connection.Open();
    using (var command = new SqlCommand(sb.ToString(), connection))
    {
     // The whole script runs as one command; any error from its statements surfaces here as an
     // exception and is not caught in this method.
     command.ExecuteNonQuery();
    }
    connection.Close();
   }
  }
  /// <summary>
  /// Sets the shared connection string, then writes ten tables in this order: products,
  /// products_notes, product_descriptions, manufacturers, facilities, users, facility_user_notes,
  /// sites, site_descriptions, site_notes. The tables must already exist. An exception from one
  /// table stops the rest, and tables copied before it keep their rows.
  /// </summary>
  public void WriteDataToSQL(string DBName, string PartialConnectionString)
  {
   // This must come before the first WriteDataToDatabase call, which reads the field; the value
   // remains set after this method returns.
   ste_PartialConnectionString = PartialConnectionString;
   // Each block owns its DataTable, fills it, hands it to WriteDataToDatabase, and disposes it at
   // the end of the block.
   using (DataTable queryData = new DataTable())
   {
    queryData.Columns.Add("ID", typeof(int));
    queryData.Columns.Add("ManufacturerID", typeof(int));
    queryData.Columns.Add("DescriptionID", typeof(int));
    queryData.Columns.Add("NumCores", typeof(int));
    queryData.Columns.Add("ProductName", typeof(string));
    queryData.Columns.Add("ProductTypeIX", typeof(int));
    DataRow data;
    foreach (RDMProductDb.PRODUCT product in RDMProductDb.PRODUCTS.products)
    {
     data = queryData.NewRow();
     data["ID"] = product.recAddr.RecId;
     // References are copied only when RecId is positive; otherwise the cell stays DBNull and
     // becomes NULL. For example, a manufacturer RecId of 0 gives NULL, and 12 gives 12.
     if (product.manufacturer_dba.RecId>0) data["ManufacturerID"] = product.manufacturer_dba.RecId;
     if (product.description_dba.RecId>0) data["DescriptionID"] = product.description_dba.RecId;
     data["NumCores"] = product.num_cores;
     data["ProductName"] = product.product_name;
     data["ProductTypeIX"] = product.product_type_ix;
     queryData.Rows.Add(data);
    }
    WriteDataToDatabase(queryData, DBName, "products");
   }
   using (DataTable queryData = new DataTable())
   {
    queryData.Columns.Add("ID", typeof(int));
    queryData.Columns.Add("Note", typeof(string));
    // Walks the same product collection again, adding one row per note that repeats the product's
    // ID; a product with no notes adds nothing.
    foreach (RDMProductDb.PRODUCT product in RDMProductDb.PRODUCTS.products)
    {
     foreach (string Note in product.notes)
     {
      DataRow data = queryData.NewRow();
      data["ID"] = product.recAddr.RecId;
      data["Note"] = Note;
      queryData.Rows.Add(data);
     }
    }
    WriteDataToDatabase(queryData, DBName, "products_notes");
   }
   using (DataTable queryData = new DataTable())
   {
    queryData.Columns.Add("ID", typeof(int));
    queryData.Columns.Add("Description", typeof(string));
    DataRow data;
    // The descriptions are keyed by their own record ID, which is the value products carry in
    // DescriptionID.
    foreach (var descr in RDMProductDb.PRODUCT_DESCRIPTIONS.descriptions)
    {
     data = queryData.NewRow();
     data["ID"] = descr.recAddr.RecId;
     data["Description"] = descr.description;
     queryData.Rows.Add(data);
    }
    WriteDataToDatabase(queryData, DBName, "product_descriptions");
   }
   using (DataTable queryData = new DataTable())
   {
    queryData.Columns.Add("ID", typeof(int));
    queryData.Columns.Add("ManufacturerName", typeof(string));
    DataRow data;
    // The manufacturer's record ID is the value products carry in ManufacturerID.
    foreach (var man in RDMProductDb.MANUFACTURERS.manufacturers)
    {
     data = queryData.NewRow();
     data["ID"] = man.recAddr.RecId;
     data["ManufacturerName"] = man.manufacturer;
     queryData.Rows.Add(data);
    }
    WriteDataToDatabase(queryData, DBName, "manufacturers");
   }
   using (DataTable queryData = new DataTable())
   {
    queryData.Columns.Add("ID", typeof(int));
    queryData.Columns.Add("FacilityName", typeof(string));
    queryData.Columns.Add("DatabasePath", typeof(string));
    DataRow data;
    // Facilities come from the site database, not the product database, but they land in the same
    // target database.
    foreach (var fac in RDMSiteDb.SITE_FACILITIES.facilities)
    {
     data = queryData.NewRow();
     data["ID"] = fac.recAddr.RecId;
     data["FacilityName"] = fac.facility_name;
     data["DatabasePath"] = fac.database_path;
     queryData.Rows.Add(data);
    }
    WriteDataToDatabase(queryData, DBName, "facilities");
   }
   using (DataTable queryData = new DataTable())
   {
    queryData.Columns.Add("ID", typeof(int));
    // UInt32 columns match the bigint target columns, so the full unsigned range fits.
    queryData.Columns.Add("Privileges", typeof(System.UInt32));
    queryData.Columns.Add("ToolUse", typeof(System.UInt32));
    queryData.Columns.Add("DescriptionID",typeof(int));
    queryData.Columns.Add("CurrentFacilityID",typeof(int));
    queryData.Columns.Add("Login",typeof(string));
    queryData.Columns.Add("Password",typeof(string));
    // UseColor is held as short here and widened to the int column on the server.
    queryData.Columns.Add("UseColor",typeof(short));
    queryData.Columns.Add("PERMIT_BUILDING", typeof(bool));
    queryData.Columns.Add("PERMIT_CABINET", typeof(bool));
    queryData.Columns.Add("PERMIT_CORE", typeof(bool));
    queryData.Columns.Add("PERMIT_COREMARK", typeof(bool));
    queryData.Columns.Add("PERMIT_DEPT", typeof(bool));
    queryData.Columns.Add("PERMIT_DISPLACED", typeof(bool));
    queryData.Columns.Add("PERMIT_DOOR", typeof(bool));
    queryData.Columns.Add("PERMIT_EMPLOYEE", typeof(bool));
    queryData.Columns.Add("PERMIT_FACILITY", typeof(bool));
    queryData.Columns.Add("PERMIT_HOOK", typeof(bool));
    queryData.Columns.Add("PERMIT_KEY_CARD", typeof(bool));
    queryData.Columns.Add("PERMIT_KEYMARK", typeof(bool));
    queryData.Columns.Add("PERMIT_KEYRING", typeof(bool));
    queryData.Columns.Add("PERMIT_LOCK", typeof(bool));
    queryData.Columns.Add("PERMIT_MASTERKEY", typeof(bool));
    queryData.Columns.Add("PERMIT_PRODUCT", typeof(bool));
    queryData.Columns.Add("PERMIT_REPORTS", typeof(bool));
    queryData.Columns.Add("PERMIT_SITE", typeof(bool));
    queryData.Columns.Add("PERMIT_UNASSIGNED", typeof(bool));
    queryData.Columns.Add("PERMIT_USER", typeof(bool));
    queryData.Columns.Add("PERMIT_SUPER_USER", typeof(bool));
    queryData.Columns.Add("PERMIT_VIEW_CODES", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANSACTIONS", typeof(bool));
    queryData.Columns.Add("PERMIT_PIN_CALC", typeof(bool));
    queryData.Columns.Add("PERMIT_VIEW_MASTER_CODES", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_SOME", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANSACTIONS_SOME", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_RPT", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_BUILDING", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_CABINET", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_CORE", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_COREMARK", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_DEPT", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_DISPLACED", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_DOOR", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_EMPLOYEE", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_FACILITY", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_HOOK", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_KEY", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_KEYMARK", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_KEYRING", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_LOCK", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_MASTERKEY", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_PRODUCT", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_REPORTS", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_SITE", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_UNASSIGNED", typeof(bool));
    queryData.Columns.Add("PERMIT_UPDATE_USER", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_BUILDING", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_CABINET", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_CORE", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_COREMARK", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_DEPT", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_DISPLACED", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_DOOR", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_EMPLOYEE", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_FACILITY", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_HOOK", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_KEY", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_KEYMARK", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_KEYRING", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_LOCK", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_MASTERKEY", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_PRODUCT", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_REPORTS", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_SITE", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_UNASSIGNED", typeof(bool));
    queryData.Columns.Add("PERMIT_TRANS_USER", typeof(bool));
    DataRow data;
    // One row per site user, with the columns in the same order as the users CREATE TABLE
    // statement.
    foreach (RDMSiteDb.SITE_USER user in RDMSiteDb.SITE_USERS.users)
    {
     data = queryData.NewRow();
     data["ID"] = user.recAddr.RecId;
     data["Privileges"] = user.user_privileges;
     data["ToolUse"] = user.tool_use;
     // As with products, a description or facility RecId that is not positive leaves the cell
     // NULL.
     if (user.description_dba.RecId>0) data["DescriptionID"] = user.description_dba.RecId;
     if (user.current_facility_dba.RecId>0) data["CurrentFacilityID"] = user.current_facility_dba.RecId;
     data["Login"] = user.user_login;
     data["Password"] = user.user_password;
     data["UseColor"] = user.use_color;
     data["PERMIT_BUILDING"] = user.PERMIT_BUILDING;
     data["PERMIT_CABINET"] = user.PERMIT_CABINET;
     data["PERMIT_CORE"] = user.PERMIT_CORE;
     data["PERMIT_COREMARK"] = user.PERMIT_COREMARK;
     data["PERMIT_DEPT"] = user.PERMIT_DEPT;
     data["PERMIT_DISPLACED"] = user.PERMIT_DISPLACED;
     data["PERMIT_DOOR"] = user.PERMIT_DOOR;
     data["PERMIT_EMPLOYEE"] = user.PERMIT_EMPLOYEE;
     data["PERMIT_FACILITY"] = user.PERMIT_FACILITY;
     data["PERMIT_HOOK"] = user.PERMIT_HOOK;
     data["PERMIT_KEY_CARD"] = user.PERMIT_KEY_CARD;
     data["PERMIT_KEYMARK"] = user.PERMIT_KEYMARK;
     data["PERMIT_KEYRING"] = user.PERMIT_KEYRING;
     data["PERMIT_LOCK"] = user.PERMIT_LOCK;
     data["PERMIT_MASTERKEY"] = user.PERMIT_MASTERKEY;
     data["PERMIT_PRODUCT"] = user.PERMIT_PRODUCT;
     data["PERMIT_REPORTS"] = user.PERMIT_REPORTS;
     data["PERMIT_SITE"] = user.PERMIT_SITE;
     data["PERMIT_UNASSIGNED"] = user.PERMIT_UNASSIGNED;
     data["PERMIT_USER"] = user.PERMIT_USER;
     data["PERMIT_SUPER_USER"] = user.PERMIT_SUPER_USER;
     data["PERMIT_VIEW_CODES"] = user.PERMIT_VIEW_CODES;
     data["PERMIT_UPDATE"] = user.PERMIT_UPDATE;
     data["PERMIT_TRANSACTIONS"] = user.PERMIT_TRANSACTIONS;
     data["PERMIT_PIN_CALC"] = user.PERMIT_PIN_CALC;
     data["PERMIT_VIEW_MASTER_CODES"] = user.PERMIT_VIEW_MASTER_CODES;
     data["PERMIT_UPDATE_SOME"] = user.PERMIT_UPDATE_SOME;
     data["PERMIT_TRANSACTIONS_SOME"] = user.PERMIT_TRANSACTIONS_SOME;
     data["PERMIT_TRANS_RPT"] = user.PERMIT_TRANS_RPT;
     data["PERMIT_UPDATE_BUILDING"] = user.PERMIT_UPDATE_BUILDING;
     data["PERMIT_UPDATE_CABINET"] = user.PERMIT_UPDATE_CABINET;
     data["PERMIT_UPDATE_CORE"] = user.PERMIT_UPDATE_CORE;
     data["PERMIT_UPDATE_COREMARK"] = user.PERMIT_UPDATE_COREMARK;
     data["PERMIT_UPDATE_DEPT"] = user.PERMIT_UPDATE_DEPT;
     data["PERMIT_UPDATE_DISPLACED"] = user.PERMIT_UPDATE_DISPLACED;
     data["PERMIT_UPDATE_DOOR"] = user.PERMIT_UPDATE_DOOR;
     data["PERMIT_UPDATE_EMPLOYEE"] = user.PERMIT_UPDATE_EMPLOYEE;
     data["PERMIT_UPDATE_FACILITY"] = user.PERMIT_UPDATE_FACILITY;
     data["PERMIT_UPDATE_HOOK"] = user.PERMIT_UPDATE_HOOK;
     data["PERMIT_UPDATE_KEY"] = user.PERMIT_UPDATE_KEY;
     data["PERMIT_UPDATE_KEYMARK"] = user.PERMIT_UPDATE_KEYMARK;
     data["PERMIT_UPDATE_KEYRING"] = user.PERMIT_UPDATE_KEYRING;
     data["PERMIT_UPDATE_LOCK"] = user.PERMIT_UPDATE_LOCK;
     data["PERMIT_UPDATE_MASTERKEY"] = user.PERMIT_UPDATE_MASTERKEY;
     data["PERMIT_UPDATE_PRODUCT"] = user.PERMIT_UPDATE_PRODUCT;
     data["PERMIT_UPDATE_REPORTS"] = user.PERMIT_UPDATE_REPORTS;
     data["PERMIT_UPDATE_SITE"] = user.PERMIT_UPDATE_SITE;
     data["PERMIT_UPDATE_UNASSIGNED"] = user.PERMIT_UPDATE_UNASSIGNED;
     data["PERMIT_UPDATE_USER"] = user.PERMIT_UPDATE_USER;
     data["PERMIT_TRANS_BUILDING"] = user.PERMIT_TRANS_BUILDING;
     data["PERMIT_TRANS_CABINET"] = user.PERMIT_TRANS_CABINET;
     data["PERMIT_TRANS_CORE"] = user.PERMIT_TRANS_CORE;
     data["PERMIT_TRANS_COREMARK"] = user.PERMIT_TRANS_COREMARK;
     data["PERMIT_TRANS_DEPT"] = user.PERMIT_TRANS_DEPT;
     data["PERMIT_TRANS_DISPLACED"] = user.PERMIT_TRANS_DISPLACED;
     data["PERMIT_TRANS_DOOR"] = user.PERMIT_TRANS_DOOR;
     data["PERMIT_TRANS_EMPLOYEE"] = user.PERMIT_TRANS_EMPLOYEE;
     data["PERMIT_TRANS_FACILITY"] = user.PERMIT_TRANS_FACILITY;
     data["PERMIT_TRANS_HOOK"] = user.PERMIT_TRANS_HOOK;
     data["PERMIT_TRANS_KEY"] = user.PERMIT_TRANS_KEY;
     data["PERMIT_TRANS_KEYMARK"] = user.PERMIT_TRANS_KEYMARK;
     data["PERMIT_TRANS_KEYRING"] = user.PERMIT_TRANS_KEYRING;
     data["PERMIT_TRANS_LOCK"] = user.PERMIT_TRANS_LOCK;
     data["PERMIT_TRANS_MASTERKEY"] = user.PERMIT_TRANS_MASTERKEY;
     data["PERMIT_TRANS_PRODUCT"] = user.PERMIT_TRANS_PRODUCT;
     data["PERMIT_TRANS_REPORTS"] = user.PERMIT_TRANS_REPORTS;
     data["PERMIT_TRANS_SITE"] = user.PERMIT_TRANS_SITE;
     data["PERMIT_TRANS_UNASSIGNED"] = user.PERMIT_TRANS_UNASSIGNED;
     data["PERMIT_TRANS_USER"] = user.PERMIT_TRANS_USER;
     queryData.Rows.Add(data);
    }
    WriteDataToDatabase(queryData, DBName, "users");
   }
   using (DataTable queryData = new DataTable())
   {
    // The third column is named "note" in lower case; because the copy maps by position, it still
    // fills the Note column.
    queryData.Columns.Add("FacilityID", typeof(int));
    queryData.Columns.Add("ID", typeof(int));
    queryData.Columns.Add("note", typeof(string));
    // Each note becomes one row keyed by the user's ID and tagged with the user's current
    // facility.
    foreach (RDMSiteDb.SITE_USER user in RDMSiteDb.SITE_USERS.users)
    {
     foreach (string Note in user.notes)
     {
      DataRow data = queryData.NewRow();
      // A user without a positive facility RecId gets NULL in FacilityID for every one of their
      // notes.
      if (user.current_facility_dba.RecId>0) data["FacilityID"] = user.current_facility_dba.RecId;
      data["ID"] = user.recAddr.RecId;
      data["note"] = Note;
      queryData.Rows.Add(data);
     }
    }
    WriteDataToDatabase(queryData, DBName, "facility_user_notes");
   }
   using (DataTable queryData = new DataTable())
   {
    // Column order matches the sites CREATE TABLE statement; all columns after DescriptionID are
    // strings going into varchar columns of fixed widths.
    queryData.Columns.Add("ID", typeof(int));
    queryData.Columns.Add("DescriptionID", typeof(int));
    queryData.Columns.Add("InstallDate", typeof(string));
    queryData.Columns.Add("SerialNo", typeof(string));
    queryData.Columns.Add("CustomerName", typeof(string));
    queryData.Columns.Add("Address1", typeof(string));
    queryData.Columns.Add("Address2", typeof(string));
    queryData.Columns.Add("City", typeof(string));
    queryData.Columns.Add("State", typeof(string));
    queryData.Columns.Add("Zip", typeof(string));
    queryData.Columns.Add("Country", typeof(string));
    queryData.Columns.Add("Contact1Name", typeof(string));
    queryData.Columns.Add("Contact1Phone", typeof(string));
    queryData.Columns.Add("Contact1Fax", typeof(string));
    queryData.Columns.Add("Contact2Name", typeof(string));
    queryData.Columns.Add("Contact2Phone", typeof(string));
    queryData.Columns.Add("Contact2Fax", typeof(string));
    DataRow data;
    foreach (var site in RDMSiteDb.SITES.sites)
    {
     data = queryData.NewRow();
     data["ID"] = site.recAddr.RecId;
     // Only a positive description RecId is stored; otherwise DescriptionID is NULL.
     if (site.description_dba.RecId>0) data["DescriptionID"] = site.description_dba.RecId;
     // InstallDate and SerialNo go into varchar(30) and Zip into varchar(20); a string longer than
     // its column makes the bulk copy fail, which is logged and rethrown.
     data["InstallDate"] = site.install_date;
     data["SerialNo"] = site.serial_no;
     data["CustomerName"] = site.customer_name;
     data["Address1"] = site.address1;
     data["Address2"] = site.address2;
     data["City"] = site.city;
     data["State"] = site.state;
     data["Zip"] = site.zip;
     data["Country"] = site.country;
     data["Contact1Name"] = site.contact1_name;
     data["Contact1Phone"] = site.contact1_phone;
     data["Contact1Fax"] = site.contact1_fax;
     data["Contact2Name"] = site.contact2_name;
     data["Contact2Phone"] = site.contact2_phone;
     data["Contact2Fax"] = site.contact2_fax;
     queryData.Rows.Add(data);
    }
    WriteDataToDatabase(queryData, DBName, "sites");
   }
   using (DataTable queryData = new DataTable())
   {
    queryData.Columns.Add("ID", typeof(int));
    queryData.Columns.Add("Description", typeof(string));
    DataRow data;
    // Site descriptions are keyed by their own record ID, which sites carry in DescriptionID.
    foreach (var descr in RDMSiteDb.SITE_DESCRIPTIONS.descriptions)
    {
     data = queryData.NewRow();
     data["ID"] = descr.recAddr.RecId;
     data["Description"] = descr.description;
     queryData.Rows.Add(data);
    }
    WriteDataToDatabase(queryData, DBName, "site_descriptions");
   }
   using (DataTable queryData = new DataTable())
   {
    queryData.Columns.Add("ID", typeof(int));
    queryData.Columns.Add("Note", typeof(string));
    // Walks the sites again, adding one row per note with the site's ID; sites without notes add
    // no rows.
    foreach (RDMSiteDb.SITE site in RDMSiteDb.SITES.sites)
    {
     foreach (string Note in site.notes)
     {
      DataRow data = queryData.NewRow();
      data["ID"] = site.recAddr.RecId;
      data["Note"] = Note;
      queryData.Rows.Add(data);
     }
    }
    // This is the last table written, so it is reached only when every earlier copy succeeded.
    WriteDataToDatabase(queryData, DBName, "site_notes");
   }
  }
 }
}
