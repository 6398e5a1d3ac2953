/*
 * Wraps one importer database, either a SQLite file or a SQL Server database, in an object that
 * holds only the database type and a connection string. Each call opens its own connection from
 * that string and disposes it before returning, so no connection stays open between calls. The
 * type is fixed at creation, but RemovePasswordIfAny can rewrite the connection string, and later
 * calls then use the rewritten one. SQL Server work that must run before the target database
 * exists connects to master instead, while CreateConnection and CreateAdapter choose the provider
 * class for everything else.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using Mono.Data.Sqlite;

namespace BrineRio.ServerTools.DataImporter.DBAccess
{
    /// <summary>
    /// Runs the importer's SQL on one server database: a SQLite file (through Mono's SQLite
    /// provider) or a SQL Server database.
    /// </summary>
    public class DataAccess
    {
        /// <summary>
        /// Set once by the factory. Most branches test only for SQLITE and send any other value
        /// down the SQL Server path; CreateData instead tests for SQL before it creates the
        /// database.
        /// </summary>
        private readonly DataBaseType mobjDbType;
        /// <summary>
        /// Not readonly because RemovePasswordIfAny replaces it after removing a SQLite password,
        /// so every later call opens the file without one.
        /// </summary>
        private string mstrConnectionString;

        private DataAccess(DataBaseType dbType, string pstrConnectionString)
        {
            this.mobjDbType = dbType;
            this.mstrConnectionString = pstrConnectionString;
        }

        /// <summary>
        /// Nothing is opened here; the connection string is used by each call.
        /// </summary>
        public static DataAccess GetDataAccessObject(DataBaseType dbType, string pstrConnectionString)
        {
            return new DataAccess(dbType, pstrConnectionString);
        }

        /// <summary>
        /// SQLite: the file exists. SQL Server: the server lists the database.
        /// </summary>
        public bool CheckIfDBExists()
        {
            if (this.mobjDbType == DataBaseType.SQLITE)
            {
                // Only the file named by Data Source is checked, and it is not opened. For "Data
                // Source=C:\imp\server.db" the result depends only on whether that path exists on
                // disk.
                return File.Exists(new SqliteConnectionStringBuilder(this.mstrConnectionString).DataSource);
            }

            var builder = new SqlConnectionStringBuilder(this.mstrConnectionString);
            string tstrDbName = builder.InitialCatalog;
            // Connecting with a database that does not exist as Initial Catalog fails at Open, so
            // the query runs in master. The original name is used only as the parameter value: for
            // catalog "Import" the count is greater than 0 only when sys.databases has a row named
            // "Import".
            builder.InitialCatalog = "master";
            using (var connection = new SqlConnection(builder.ConnectionString))
            using (var command = new SqlCommand("SELECT COUNT(*) FROM sys.databases WHERE name = @name", connection))
            {
                command.Parameters.AddWithValue("@name", tstrDbName);
                connection.Open();
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Throws when the SQL Server connection string names no database; otherwise tells whether
        /// that database already exists.
        /// </summary>
        public bool CheckDatabaseName()
        {
            // Without this check an empty Initial Catalog would reach the lookup in
            // CheckIfDBExists and be sent as an empty name.
            if (string.IsNullOrEmpty(new SqlConnectionStringBuilder(this.mstrConnectionString).InitialCatalog))
            {
                throw new Exception(ResourceStrings.ResourceStrings.IDM_DBName_NullOrEmpty);
            }

            return this.CheckIfDBExists();
        }

        public DataTable FillDataTable(string pstrQuery)
        {
            var table = new DataTable();
            using (DbDataAdapter adapter = this.CreateAdapter(pstrQuery))
            {
                adapter.Fill(table);
            }

            return table;
        }

        /// <summary>
        /// Fills at most pintMaxRecords rows from pintStartRecord into the table named pstrSrcTable.
        /// </summary>
        public DataSet FillDataTable(string pstrQuery, int pintStartRecord, int pintMaxRecords, string pstrSrcTable)
        {
            var dataSet = new DataSet();
            using (DbDataAdapter adapter = this.CreateAdapter(pstrQuery))
            {
                // startRecord is zero-based, and the adapter reads and discards the records before
                // it. For start 100 and max 50, records 100 to 149 land in a table named
                // pstrSrcTable inside the new DataSet.
                adapter.Fill(dataSet, pintStartRecord, pintMaxRecords, pstrSrcTable);
            }

            return dataSet;
        }

        public void InsertData(string pstrQuery, Dictionary<string, object> pdictParameters)
        {
            using (DbConnection connection = this.CreateConnection())
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = pstrQuery;
                foreach (KeyValuePair<string, object> parameter in pdictParameters)
                {
                    DbParameter dbParameter = command.CreateParameter();
                    dbParameter.ParameterName = parameter.Key;
                    // A parameter whose Value is null is not sent by SqlClient, so null entries
                    // are replaced with DBNull.Value, which both providers send as SQL NULL.
                    dbParameter.Value = parameter.Value ?? DBNull.Value;
                    command.Parameters.Add(dbParameter);
                }

                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs a DDL script. For SQL Server the database named in the connection string is
        /// created first.
        /// </summary>
        public void CreateData(string pstrScript)
        {
            if (this.mobjDbType == DataBaseType.SQL)
            {
                var builder = new SqlConnectionStringBuilder(this.mstrConnectionString);
                string tstrDbName = builder.InitialCatalog;
                builder.InitialCatalog = "master";
                using (var connection = new SqlConnection(builder.ConnectionString))
                using (var command = new SqlCommand("CREATE DATABASE [" + tstrDbName.Replace("]", "]]") + "]", connection))
                {
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }

            // The builder was a copy, so mstrConnectionString still names the target database, and
            // the script runs inside the database that was just created.
            using (DbConnection connection = this.CreateConnection())
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = pstrScript;
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The server version the database records in ManagerInfo; null when it has none.
        /// </summary>
        public Version SetVersionString()
        {
            try
            {
                using (DbConnection connection = this.CreateConnection())
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT Value FROM ManagerInfo WHERE InfoKey = @key";
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@key";
                    parameter.Value = "Version";
                    command.Parameters.Add(parameter);
                    connection.Open();
                    object value = command.ExecuteScalar();
                    // The result is parsed with Version, so "3.2.1" becomes 3.2.1. A text that
                    // Version cannot parse throws, because only DbException is caught below.
                    return value == null || value == DBNull.Value ? null : new Version(value.ToString());
                }
            }
            catch (DbException)
            {
                // Database errors, for example a file without a ManagerInfo table, count as "no
                // version recorded" rather than failing the caller.
                return null;
            }
        }

        /// <summary>
        /// A SQLite file opened with a password has it removed, so the rest of the run opens it
        /// without one.
        /// </summary>
        public void RemovePasswordIfAny()
        {
            var builder = new SqliteConnectionStringBuilder(this.mstrConnectionString);
            // The string is parsed with the SQLite builder for both types, but only SQLite files
            // with a non-empty Password are changed.
            if (this.mobjDbType == DataBaseType.SQLITE && !string.IsNullOrEmpty(builder.Password))
            {
                using (var connection = new SqliteConnection(this.mstrConnectionString))
                {
                    connection.Open();
                    // The connection must be opened with the old password before
                    // ChangePassword(null) can remove it from the file.
                    connection.ChangePassword((string)null);
                }

                builder.Remove("Password");
                // The builder drops the Password key so the stored string matches the file, which
                // no longer has a password.
                this.mstrConnectionString = builder.ConnectionString;
            }
        }

        private DbConnection CreateConnection()
        {
            if (this.mobjDbType == DataBaseType.SQLITE)
            {
                return new SqliteConnection(this.mstrConnectionString);
            }

            return new SqlConnection(this.mstrConnectionString);
        }

        private DbDataAdapter CreateAdapter(string pstrQuery)
        {
            if (this.mobjDbType == DataBaseType.SQLITE)
            {
                return new SqliteDataAdapter(pstrQuery, this.mstrConnectionString);
            }

            return new SqlDataAdapter(pstrQuery, this.mstrConnectionString);
        }
    }
}
