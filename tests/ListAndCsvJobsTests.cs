/*
 * End-to-end tests that run the exporter through ProgramRunner against the sample data and check
 * its exit code, console output and CSV files. CsvRun makes one `csv out` run in its own folder.
 * xunit shares that fixture across every test in ListAndCsvJobsTests, so those tests only read its
 * files. ProgramErrorTests makes its own runs to check that no arguments, a missing database and
 * no server each end with exit code 1 and a message.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static RDMExporter.Tests.ProgramRunner;

namespace RDMExporter.Tests
{
    // One `csv out` run of the program on the sample server, shared by the tests that read its files.
    public class CsvRun
    {
        public readonly string Folder = NewFolder();
        public readonly (int ExitCode, string Output) Result;

        public CsvRun()
        {
            Result = Run(Folder, SampleData, "csv", "out");
        }

        // The writers' Windows-style paths (folder + "\\x.csv") land beside the folder on Linux.
        public List<Dictionary<string, string>> Read(string file)
        {
            return ReadCsv(Path.Combine(Folder, file));
        }

        public List<Dictionary<string, string>> ReadFacility(string file)
        {
            // Facility files are looked for inside a real out directory, under names such as
            // ksnet_acme_main\buildings.csv.
            return ReadCsv(Path.Combine(Folder, "out", "ksnet_acme_main\\" + file));
        }
    }

    public class ListAndCsvJobsTests : IClassFixture<CsvRun>
    {
        private readonly CsvRun csv;

        public ListAndCsvJobsTests(CsvRun csv)
        {
            this.csv = csv;
        }

        [Fact]
        public void List_PrintsTheFacilityDatabasesOnly()
        {
            var (exitCode, output) = Run(NewFolder(), SampleData, "list");

            Assert.Equal(0, exitCode);
            // Only ksnet_acme_main is expected. Blank lines and surrounding spaces in the output
            // are dropped before comparing.
            Assert.Equal(new[] { "ksnet_acme_main" }, output.Split('\n', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries));
        }

        [Fact]
        public void Csv_WritesTheProductSiteAndFacilityFiles()
        {
            Assert.Equal(0, csv.Result.ExitCode);

            var products = csv.Read("out\\products.csv");
            Assert.Equal(new[] { "7-pin IC core", "L9050 mortise", "Padlock 21B" }, products.Select(p => p["ProductName"]));
            Assert.Equal(new[] { "1", "2", "1" }, products.Select(p => p["ManufacturerID"]));
            Assert.Equal(new[] { "1", "2", "0" }, products.Select(p => p["DescriptionID"]));

            var sites = csv.Read("out\\sites.csv");
            Assert.Equal(new[] { "Acme University", "Acme Annex" }, sites.Select(s => s["CustomerName"]));
            Assert.Equal(new[] { "1", "" }, sites.Select(s => s["DescriptionID"]));

            var users = csv.Read("out\\users.csv");
            Assert.Equal(new[] { "admin", "clerk" }, users.Select(u => u["Login"]));
            Assert.Equal("4294967295", users[0]["Privileges"]);
            Assert.Equal(new[] { "1", "0", "1" }, new[] { users[0]["PERMIT_BUILDING"], users[0]["PERMIT_CABINET"], users[0]["PERMIT_TRANS_USER"] });
            Assert.Equal(new[] { "1", "0" }, new[] { users[1]["PERMIT_VIEW_CODES"], users[1]["PERMIT_BUILDING"] });

            var reports = csv.Read("out\\reports.csv");
            Assert.Equal(new[] { "Key Inventory", "Door Hardware" }, reports.Select(r => r["Report_Name"]));

            var buildings = csv.ReadFacility("buildings.csv");
            Assert.Equal(new[] { "Science Hall", "Library" }, buildings.Select(b => b["BuildingName"]));

            var doors = csv.ReadFacility("doors.csv");
            Assert.Equal(new[] { "D-100", "D-101", "D-200", "GATE-1" }, doors.Select(d => d["DoorNumber"]));
            // GATE-1 is expected with an empty BuildingID cell rather than 0.
            Assert.Equal(new[] { "1", "1", "2", "" }, doors.Select(d => d["BuildingID"]));

            // Names that fill their whole field, with no 0 at the end.
            Assert.Equal(new[] { "Exterior", "Office with card read" }, csv.ReadFacility("door_types.csv").Select(t => t["DoorTypeName"]));
            Assert.Equal(new[] { "North zone", "South zone and parking garages" }, csv.ReadFacility("facility_zones.csv").Select(z => z["FacilityZoneName"]));

            var notes = csv.ReadFacility("building_notes.csv");
            Assert.Equal(new[] { "North entrancenewlineuses a 7-pin core", "Alarm code at desk" }, notes.Select(n => n["Note"]));
        }

        [Fact]
        public void Keymarks_MasterkeyIDComesFromGetSystemFromKeymark()
        {
            // ToDictionary throws on a repeated KeymarkID, so this also checks that each keymark
            // is written only once.
            var keymarks = csv.ReadFacility("keymarks.csv").ToDictionary(k => k["KeymarkID"], k => k["MasterkeyID"]);

            Assert.Equal("1", keymarks["AA"]);  // a master key itself: the masterkey that owns its own in set 6
            Assert.Equal("2", keymarks["AA1"]); // a change key: its owner in set 5
            Assert.Equal("", keymarks["X1"]);   // in no system
            Assert.Equal("", keymarks["A"]);    // the grand master (level 0)
        }

        [Fact]
        public void Coremarks_KeymarkIDComesFromTheOwnerSet()
        {
            // The coremark LOOSE is expected with an empty KeymarkID cell.
            var coremarks = csv.ReadFacility("coremarks.csv").ToDictionary(c => c["CoremarkID"], c => c["KeymarkID"]);

            Assert.Equal("3", coremarks["AA1-C"]);
            Assert.Equal("", coremarks["LOOSE"]);
        }
    }

    public class ProgramErrorTests
    {
        [Fact]
        public void FailuresEndTheRunWithTheirMessageAndExitCode1()
        {
            var usage = Run(NewFolder(), SampleData);
            Assert.Equal(1, usage.ExitCode);
            Assert.StartsWith("usage: RDMExporter list", usage.Output);

            // Expects exit code 1 and the d_iopen failure message for a database name the sample
            // server does not have.
            var missing = Run(NewFolder(), SampleData, "merge", "ksnet_acme_nowhere", "-X", "suffix", "MAIN");
            Assert.Equal(1, missing.ExitCode);
            Assert.Contains("Call to d_iopen failed for database ksnet_acme_nowhere", missing.Output);

            // With null in place of the sample data, the login itself is expected to fail.
            var noServer = Run(NewFolder(), null, "list");
            Assert.Equal(1, noServer.ExitCode);
            Assert.Contains("Call to s_login failed for rdmserver", noServer.Output);
        }
    }
}
