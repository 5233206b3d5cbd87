// Stand-in for SQL Server and its client library System.Data.SqlClient, which can't be had on
// these machines: only the members the SQL writers call, handing on to SQLite through
// Microsoft.Data.Sqlite. "Data Source" names the folder of databases ("." is the current one),
// "Initial Catalog" the database, kept as <folder>/<catalog>.db.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public sealed class SqlConnection : IDisposable
    {
        internal readonly SqliteConnection Sqlite;

        public SqlConnection(string connectionString)
        {
            var settings = new DbConnectionStringBuilder { ConnectionString = connectionString };
            string folder = settings.TryGetValue("Data Source", out object source) ? (string)source : ".";
            string catalog = settings.TryGetValue("Initial Catalog", out object name) ? (string)name : "master";
            Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path.Combine(folder, catalog + ".db") }.ToString());
        }

        public void Open() => Sqlite.Open();

        public void Close() => Sqlite.Close();

        public void Dispose() => Sqlite.Dispose();
    }

    public sealed class SqlCommand : IDisposable
    {
        private readonly SqliteCommand command;

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            command = connection.Sqlite.CreateCommand();
            // The real SqlCommand sends its text unchanged, but this one rewrites it to SQLite's
            // dialect first. A USE [name]; statement is dropped, so the database stays the one the
            // connection string named.
            command.CommandText = ToSqlite(cmdText);
        }

        /// <summary>
        /// Returns SQLite's parameter collection, where System.Data.SqlClient returns a
        /// SqlParameterCollection.
        /// </summary>
        public SqliteParameterCollection Parameters => command.Parameters;

        public object ExecuteScalar() => command.ExecuteScalar();

        public int ExecuteNonQuery() => command.ExecuteNonQuery();

        public void Dispose() => command.Dispose();

        // The T-SQL the writers and FacilityDB.sql send, as SQLite's.
        internal static string ToSqlite(string sql)
        {
            sql = Regex.Replace(sql, @"USE\s+\[(?:[^\]]|\]\])*\]\s*;", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"varchar\s*\(\s*max\s*\)", "text", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"SCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
        }
    }

    public sealed class SqlBulkCopy : IDisposable
    {
        private readonly SqlConnection connection;

        public SqlBulkCopy(SqlConnection connection)
        {
            this.connection = connection;
        }

        public string DestinationTableName { get; set; }

        // As SqlBulkCopy without column mappings: the table's columns by position, all rows in one transaction.
        public void WriteToServer(DataTable table)
        {
            SqliteConnection sqlite = connection.Sqlite;
            var columns = new List<string>();
            using (SqliteCommand info = sqlite.CreateCommand())
            {
                info.CommandText = "SELECT name FROM pragma_table_info($table)";
                info.Parameters.AddWithValue("$table", DestinationTableName);
                using SqliteDataReader reader = info.ExecuteReader();
                while (reader.Read())
                {
                    columns.Add(reader.GetString(0));
                }
            }
            if (columns.Count == 0)
            {
                throw new InvalidOperationException("Cannot access destination table '" + DestinationTableName + "'.");
            }
            if (table.Columns.Count > columns.Count)
            {
                throw new InvalidOperationException("The given ColumnMapping does not match up with any column in the source or destination.");
            }

            using SqliteTransaction transaction = sqlite.BeginTransaction();
            using SqliteCommand insert = sqlite.CreateCommand();
            var names = columns.Take(table.Columns.Count).Select(c => "\"" + c.Replace("\"", "\"\"") + "\"");
            insert.CommandText = "INSERT INTO \"" + DestinationTableName.Replace("\"", "\"\"") + "\" (" + string.Join(",", names) + ") VALUES (" +
                string.Join(",", Enumerable.Range(0, table.Columns.Count).Select(i => "$p" + i)) + ")";
            foreach (DataRow row in table.Rows)
            {
                insert.Parameters.Clear();
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    insert.Parameters.AddWithValue("$p" + i, row[i]);
                }
                insert.ExecuteNonQuery();
            }
            transaction.Commit();
        }

        // Holds nothing of its own to free: the connection is the caller's, who closes it.
        public void Dispose()
        {
        }
    }
}
