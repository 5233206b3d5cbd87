// In sqlcmd's place on these machines: runs a .sql file through the SQL Server stand-in.
//   dotnet run --project stubs/SqlClient -- [-S <folder>] -d <database> -i <file.sql>
using System.IO;

namespace System.Data.SqlClient
{
    internal static class Sqlcmd
    {
        private static int Main(string[] args)
        {
            string server = ".", database = null, input = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "-S": server = args[i + 1]; break;
                    case "-d": database = args[i + 1]; break;
                    case "-i": input = args[i + 1]; break;
                }
            }
            if (database == null || input == null)
            {
                Console.WriteLine("usage: sqlcmd [-S <folder>] -d <database> -i <file.sql>");
                return 1;
            }

            using var connection = new SqlConnection("Data Source=" + server + ";Initial Catalog=" + database);
            connection.Open();
            using var command = new SqlCommand(File.ReadAllText(input), connection);
            command.ExecuteNonQuery();
            return 0;
        }
    }
}
