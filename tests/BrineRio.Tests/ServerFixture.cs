/*
 * Builds the test cache database from scratch, once per test run. It deletes the old file, runs
 * the schema script on the empty file, then loads the server configuration. All of this happens in
 * the static constructor, which the empty Ensure call triggers, and Execute runs later SQL against
 * the same file.
 */
using System;
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrineRio.Tests
{
    /// <summary>
    /// Builds CacheTest.db (named by the test App.config's database cache) from the shipped
    /// ServerDDL.sqlite.sql, then loads the server configuration as Application_Start does.
    /// </summary>
    public static class ServerFixture
    {
        public static readonly string DatabasePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CacheTest.db");

        static ServerFixture()
        {
            // File.Delete does nothing when the file is absent, so the first run and later runs
            // both start from an empty database.
            File.Delete(DatabasePath);
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerDDL.sqlite.sql")));
            ServerInterface.RefreshConfiguration();
        }

        public static void Ensure()
        {
        }

        public static long Execute(string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + DatabasePath + ";Version=3;"))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                // ExecuteScalar gives the first column of the first row. Convert.ToInt64 turns a
                // null result into 0, so a statement without a result returns 0.
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }
    }
}
