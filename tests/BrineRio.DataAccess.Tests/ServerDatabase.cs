/*
 * Sets up one SQLite file with the server schema and starts the NHibernate session factory on it,
 * once per test run, from the static constructor. Tests call Ensure to trigger that setup and
 * Count to check rows directly over a separate connection.
 */
using System;
using System.IO;
using BrineRio.DataAccess.Repositories;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrineRio.DataAccess.Tests
{
    /// <summary>
    /// Builds TestServer.db from the shipped ServerDDL.sqlite.sql once, then starts the DAOs'
    /// session factory on it from App.config, as the server does at start.
    /// </summary>
    public static class ServerDatabase
    {
        public static readonly string Path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestServer.db");

        public static string ConnectionString => "Data Source=" + Path + ";Version=3;";

        static ServerDatabase()
        {
            // Deleting first means each run starts from the DDL alone, with no rows left from an
            // earlier run; File.Delete does nothing when the file is missing.
            File.Delete(Path);
            using (var connection = new SqliteConnection(ConnectionString))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerDDL.sqlite.sql"));
                command.ExecuteNonQuery();
            }
            NHibernateFactory.Initialize();
        }

        /// <summary>
        /// Has no body because calling it is enough: C# runs the static constructor before the
        /// first call to a static member, so the database and factory are built exactly once.
        /// </summary>
        public static void Ensure()
        {
        }

        public static long Count(string sql, params object[] values)
        {
            using (var connection = new SqliteConnection(ConnectionString))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    // Values bind by position, so Count("... WHERE A = @p0 AND B = @p1", a, b)
                    // binds a, then b.
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }
    }
}
