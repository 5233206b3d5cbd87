/*
 * Command-line entry point that opens the RDM server databases and acts on the first argument. It
 * can list facility databases, export all databases to CSV files, write them to SQL Server, or
 * merge one facility database into SQL. Every export first loads records into the static
 * collections of the record classes and then hands them to a writer, so for each database loading
 * must come before writing. Once the try block is entered, the finally block closes the databases,
 * logs out and flushes the log on every exit.
 */
using System;
using System.Configuration;
using System.IO;
using RDMExporterWriters;
using RDMFacilityDb;
using RDMProductDb;
using RDMServices;
using RDMSiteDb;
using Serilog;

namespace RDMExporter
{
    /// <summary>
    /// Exports the site, product and facility databases of the RDM Server to CSV files or to SQL Server.
    /// </summary>
    public static class Program
    {
        const string Usage = "usage: RDMExporter list | csv <folder> | sql <database> | merge <facility database> <demarcation> <prefix|suffix> <merge facility name>";

        public static int Main(string[] args)
        {
            // Logging is configured first so that errors caught inside the try block reach the
            // console.
            Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();

            string command = args.Length > 0 ? args[0] : string.Empty;
            // Argument counts must match exactly: list takes none, csv and sql take one, merge
            // takes four. Anything else prints the usage text and returns 1 before any database is
            // opened.
            if (!((command == "list" && args.Length == 1) || ((command == "csv" || command == "sql") && args.Length == 2) || (command == "merge" && args.Length == 5)))
            {
                Console.WriteLine(Usage);
                return 1;
            }

            try
            {
                // Read from the application configuration and passed unchanged to the SQL writers;
                // the list and csv commands never use it.
                string partialConnectionString = ConfigurationManager.AppSettings["PartialConnectionString"];

                RDMServer.OpenDatabases();

                if (command == "list")
                {
                    foreach (string name in RDMServer.GetLoadedFacilityDbs())
                    {
                        Console.WriteLine(name);
                    }
                }
                else if (command == "merge")
                {
                    // The facility is loaded into the static collections before the merge writer
                    // reads them.
                    ExportFacility(args[1]);
                    // Only the exact text "prefix" passes true; any other fourth argument,
                    // including "Prefix", passes false.
                    new FacilityDatabaseToSQL_Merge().WriteDataToSQL(args[1], partialConnectionString, args[2], args[3] == "prefix", args[4]);
                }
                else
                {
                    ExportProductAndSite();

                    if (command == "csv")
                    {
                        // Creates the folder and any missing parent folders; an existing folder is
                        // not an error.
                        Directory.CreateDirectory(args[1]);
                        ProductDatabaseWriter.WriteData(args[1]);
                        SiteDatabaseWriter.WriteData(args[1]);
                    }
                    else
                    {
                        // Tables are created before any rows are written.
                        Product_Site_DatabaseToSQL.CreateTables(args[1]);
                        new Product_Site_DatabaseToSQL().WriteDataToSQL(args[1], partialConnectionString);
                    }

                    foreach (string name in RDMServer.GetLoadedFacilityDbs())
                    {
                        // Each facility is loaded and written before the next one is loaded,
                        // because the facility collections are shared statics; the shown ones are
                        // cleared by their Export.
                        ExportFacility(name);

                        if (command == "csv")
                        {
                            // Each facility's CSV output goes to a subfolder named after that
                            // facility under the target folder.
                            FacilityDatabaseWriter.WriteData(Path.Combine(args[1], name));
                        }
                        else
                        {
                            new FacilityDatabaseToSQL().WriteDataToSQL(name, partialConnectionString);
                        }
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the process exits with 1.
                Log.Error(ex.Message);
                return 1;
            }
            finally
            {
                // Runs after success and after a caught exception alike, but not for the usage
                // error, which returns before the try block.
                RDMServer.CloseAllDatabases();
                RDMServer.LogoutRDMServer();
                Log.CloseAndFlush();
            }
        }

        //Reads the product and site databases into their record collections.
        static void ExportProductAndSite()
        {
            Database product = RDMServer.GetDb(Database.DBType.PRODUCT.ToString());
            PRODUCTS.Export(product);
            MANUFACTURERS.Export(product);
            PRODUCT_DESCRIPTIONS.Export(product);

            Database site = RDMServer.GetDb(Database.DBType.SITE.ToString());
            SITES.Export(site);
            SITE_DESCRIPTIONS.Export(site);
            SITE_FACILITIES.Export(site);
            SITE_USERS.Export(site);
            REPORTS.Export(site);
        }

        //Opens one facility database and reads it into the facility record collections.
        static void ExportFacility(string name)
        {
            Database db = RDMServer.OpenDatabase(name, Database.DBType.FACILITY);
            FACILITY_DESCRIPTIONS.Export(db);
            FACILITIES.Export(db);
            FACILITY_ZONES.Export(db);
            BUILDINGS.Export(db);
            DEPARTMENTS.Export(db);
            EMPLOYEES.Export(db);
            EMPLOYEE_TYPES.Export(db);
            EMPLOYEE_TITLES.Export(db);
            EMPLOYEES_DELETED.Export(db);
            BEST_SYSTEMS.Export(db);
            KEYMARK_SELS.Export(db);
            BEST_KEYS.Export(db);
            CONTROL_KEYS.Export(db);
            COREMARK_SELS.Export(db);
            KEYWAYS.Export(db);
            CORES.Export(db);
            KEYRINGS.Export(db);
            BEST_LOCKS.Export(db);
            DOORS.Export(db);
            DOOR_TYPES.Export(db);
            DOORS_DELETED.Export(db);
            FACILITY_PRODUCTS.Export(db);
            FACILITY_USERS.Export(db);
            LOSTS.Export(db);
            STOLENS.Export(db);
            DESTROYEDS.Export(db);
            UNASSIGNEDS.Export(db);
            HISTORY_RECS.Export(db);
            MASTERKEYS.Export(db);
            KEYMARKS.Export(db);
            COREMARKS.Export(db);
            CABINETS.Export(db);
            HOOKS.Export(db);
            HOOKS_DELETED.Export(db);
            KEYMARK_STATUSES.Export(db);
        }
    }
}
