using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace RDMExporter.Tests
{
    // Runs the built program in its own process, as its users do: RDMServer keeps its open
    // databases in a static dictionary, and RDM_DATA_DIR has to be in the process's environment.
    public static class ProgramRunner
    {
        // The checkout's root, from tests/bin/<configuration>/<framework>/.
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", ".."));

        public static readonly string SampleData = Path.Combine(Root, "stubs", "rdm", "data");

        public static readonly string FacilityDBSql = Path.Combine(Root, "RDMExporter", "sql", "FacilityDB.sql");

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "rdmexporter-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static (int ExitCode, string Output) Run(string workFolder, string dataDir, params string[] args)
        {
            // Both streams are redirected so the tests can search the error text too.
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = workFolder, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "RDMExporter.dll"));
            foreach (string arg in args)
            {
                start.ArgumentList.Add(arg);
            }
            // An inherited RDM_DATA_DIR is removed first, so a null dataDir really runs with the
            // variable unset.
            start.Environment.Remove("RDM_DATA_DIR");
            if (dataDir != null)
            {
                start.Environment["RDM_DATA_DIR"] = dataDir;
            }

            using Process process = Process.Start(start);
            // Both streams are read before waiting, so a full pipe can't block the child while
            // WaitForExit waits.
            var output = process.StandardOutput.ReadToEndAsync();
            var errors = process.StandardError.ReadToEndAsync();
            // After two minutes the whole process tree is killed, and the test fails with a
            // timeout.
            if (!process.WaitForExit(120000))
            {
                process.Kill(true);
                throw new TimeoutException("RDMExporter " + string.Join(" ", args) + " did not end");
            }
            // Output comes first and errors after, so Contains finds a message in either one.
            return (process.ExitCode, output.Result + errors.Result);
        }

        // The rows of a CSV file the writers made, by column name (the sample's values hold no commas).
        public static List<Dictionary<string, string>> ReadCsv(string path)
        {
            string[] lines = File.ReadAllLines(path);
            // This is a plain comma split with no quote handling. An empty file throws at
            // lines[0].
            string[] header = lines[0].Split(',');
            return lines.Skip(1).Select(line => header.Zip(line.Split(','), (h, v) => (h, v)).ToDictionary(p => p.h, p => p.v)).ToList();
        }
    }
}
