/*
 * Checks the program's sql and merge commands end to end. Each test builds a SqlFolder, whose
 * constructor runs the FacilityDB.sql script against RDMFacility in a new temporary folder. The
 * test then runs the program there with ProgramRunner.Run on the sample data and reads the tables
 * back through SqlFolder.Query. The constructor must finish before any run, because the commands
 * write into the tables that the script creates. Each test makes its own folder, so no database is
 * shared between tests.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Xunit;
using static RDMExporter.Tests.ProgramRunner;

namespace RDMExporter.Tests
{
    // A fresh folder (App.config's Data Source=.) holding RDMFacility, created from FacilityDB.sql through the stand-in.
    public class SqlFolder
    {
        /// <summary>
        /// Each instance gets its own folder. Tests use it as the program's working directory, so
        /// each run's databases stay apart from other tests.
        /// </summary>
        public readonly string Folder = NewFolder();

        public SqlFolder()
        {
            using var connection = new SqlConnection("Data Source=" + Folder + ";Initial Catalog=RDMFacility");
            connection.Open();
            using var command = new SqlCommand(File.ReadAllText(FacilityDBSql), connection);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Opens the file named database plus ".db" in the folder, so "RDMSite" reads RDMSite.db.
        /// Rows come back in the order the query returns them, which the tests' ordered
        /// Assert.Equal calls depend on.
        /// </summary>
        public List<string[]> Query(string database, string sql)
        {
            using var connection = new SqliteConnection("Data Source=" + Path.Combine(Folder, database + ".db"));
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            using var reader = command.ExecuteReader();
            var rows = new List<string[]>();
            while (reader.Read())
            {
                // A null becomes "", so a joined row still shows the empty field. For example, the
                // door with no BuildingID reads "GATE-1|".
                rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? "" : reader.GetValue(i).ToString()).ToArray());
            }
            return rows;
        }
    }

    public class SqlJobTests
    {
        [Fact]
        public void Sql_FillsTheProductSiteAndFacilityTables()
        {
            var sql = new SqlFolder();
            var (exitCode, output) = Run(sql.Folder, SampleData, "sql", "RDMSite");

            // The program's combined stdout and stderr are the failure message, so a nonzero exit
            // shows why it failed.
            Assert.True(exitCode == 0, output);
            Assert.Equal(new[] { "7-pin IC core", "L9050 mortise", "Padlock 21B" }, sql.Query("RDMSite", "SELECT ProductName FROM products").Select(r => r[0]));
            Assert.Equal(new[] { "Best Access", "Schlage" }, sql.Query("RDMSite", "SELECT ManufacturerName FROM manufacturers").Select(r => r[0]));
            Assert.Equal(new[] { "Main", "Annex" }, sql.Query("RDMSite", "SELECT FacilityName FROM facilities").Select(r => r[0]));
            Assert.Equal(new[] { "1|admin|1", "2|clerk|0" }, sql.Query("RDMSite", "SELECT ID, Login, PERMIT_BUILDING FROM users").Select(r => string.Join("|", r)));

            // The FacilityID is taken from the one master row rather than fixed, and the buildings
            // and doors are then matched against it.
            var master = Assert.Single(sql.Query("RDMFacility", "SELECT FacilityID, FacilityName FROM facility_master"));
            Assert.Equal("ksnet_acme_main", master[1]);
            Assert.Equal(new[] { master[0] + "|Science Hall", master[0] + "|Library" }, sql.Query("RDMFacility", "SELECT FacilityID, BuildingName FROM buildings").Select(r => string.Join("|", r)));
            Assert.Equal(new[] { "D-100|1", "D-101|1", "D-200|2", "GATE-1|" }, sql.Query("RDMFacility", "SELECT DoorNumber, BuildingID FROM doors WHERE FacilityID = " + master[0]).Select(r => string.Join("|", r)));
            Assert.Equal(new[] { "1|1|Acme University", "2||Acme Annex" }, sql.Query("RDMSite", "SELECT ID, DescriptionID, CustomerName FROM sites").Select(r => string.Join("|", r)));
            Assert.Equal(new[] { "Main campus site", "Annex site" }, sql.Query("RDMSite", "SELECT Description FROM site_descriptions").Select(r => r[0]));
            Assert.Equal(new[] { "1|Site opened in 2019" }, sql.Query("RDMSite", "SELECT * FROM site_notes").Select(r => string.Join("|", r)));
            // A site user's notes, under the user's current facility.
            Assert.Equal(new[] { "1|1|Administrator account" }, sql.Query("RDMSite", "SELECT * FROM facility_user_notes").Select(r => string.Join("|", r)));
        }

        [Fact]
        public void Merge_MarksTheFacilitysNamesWithTheDemarcation()
        {
            var sql = new SqlFolder();

            // The arguments are the facility name, the demarcation text, its position and "MAIN".
            // The second merge uses a prefix in place of a suffix.
            Assert.Equal(0, Run(sql.Folder, SampleData, "merge", "ksnet_acme_main", "-X", "suffix", "MAIN").ExitCode);
            Assert.Equal(0, Run(sql.Folder, SampleData, "merge", "ksnet_acme_main", "P-", "prefix", "MAIN").ExitCode);

            // Each merge adds its own master row. The suffix run stores False and the prefix run
            // stores True in the fourth column.
            Assert.Equal(new[] { "1|ksnet_acme_main|-X|False|MAIN|1", "2|ksnet_acme_main|P-|True|MAIN|3" },
                sql.Query("RDMFacility", "SELECT * FROM facility_master").Select(r => string.Join("|", r)));
            // "Science Hall" with the suffix "-X" becomes "Science Hall-X", and with the prefix
            // "P-" it becomes "P-Science Hall", under the new FacilityID.
            Assert.Equal(new[] { "1|Science Hall-X", "1|Library-X", "2|P-Science Hall", "2|P-Library" },
                sql.Query("RDMFacility", "SELECT FacilityID, BuildingName FROM buildings").Select(r => string.Join("|", r)));
            Assert.Equal(new[] { "D-100-X", "D-101-X", "D-200-X", "GATE-1-X", "P-D-100", "P-D-101", "P-D-200", "P-GATE-1" },
                sql.Query("RDMFacility", "SELECT DoorNumber FROM doors").Select(r => r[0]));

            // A table the bulk copy can't write ends the run with its error, as a failure.
            sql.Query("RDMFacility", "DROP TABLE facility_users");
            // facility_users was dropped just above, so this third merge, with "-Y", has to stop
            // at that table.
            var (exitCode, output) = Run(sql.Folder, SampleData, "merge", "ksnet_acme_main", "-Y", "suffix", "MAIN");
            // Exit code 1 is how the failed bulk copy is reported to the caller.
            Assert.Equal(1, exitCode);
            Assert.Contains("BULKCOPY ERROR : Cannot access destination table 'facility_users'", output);
            Assert.DoesNotContain("BULKCOPY :: losts", output);
        }
    }
}
