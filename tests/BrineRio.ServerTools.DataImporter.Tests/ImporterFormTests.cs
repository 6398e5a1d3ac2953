/*
 * Drives the data importer's window through its pages to check that it creates a new SQLite server
 * database, migrates an older server database into a newly created one, and refuses unusable
 * targets. Each test places its database files next to the test assembly through
 * ImporterWindow.TempDb and clicks Next through ImporterWindow. It compares the message boxes
 * shown against texts from the importer's own resources, then queries the resulting files
 * directly. The migration tests first run the OldDatabase script into a fresh file to get a
 * database in the older schema.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace BrineRio.ServerTools.DataImporter.Tests
{
    public class ImporterFormTests
    {
        /// <summary>
        /// A version 10.3.1 server database with the tables and columns the importer reads from it.
        /// </summary>
        private const string OldDatabase = @"
CREATE TABLE ManagerInfo (Id INTEGER PRIMARY KEY, InfoKey TEXT, Value TEXT);
INSERT INTO ManagerInfo (InfoKey, Value) VALUES ('Version', '10.3.1');
CREATE TABLE ServiceData (Id TEXT, ServiceName TEXT, ServiceDescription TEXT, ServiceUrl TEXT, ScriptBlob BLOB, WSDL TEXT, CentralUrl TEXT,
  SapServer TEXT, SapClient TEXT, SapUser TEXT, CreatedTime DATETIME, CreatedUser TEXT, ScriptUrl TEXT, ScriptVersion TEXT,
  GuiEnabled BOOLEAN, EnableCache BOOLEAN, CacheTimeout INTEGER, ServiceType INTEGER, ServiceStatus INTEGER);
INSERT INTO ServiceData VALUES ('0f8fad5b-d9cb-469f-a165-70867728950e', 'Orders', 'orders query', 'http://oldhost/server/queryservice.svc/?Orders',
  X'0102', '<definitions/>', 'http://OldCentral/', 'SYS', '800', 'sapuser', '2012-05-01 10:00:00', 'DOMAIN\pub',
  'http://oldcentral/scripts/orders.qsq', '1', 0, 1, 300, 2, 1);
CREATE TABLE ServiceDataHistory (Id INTEGER PRIMARY KEY, ServiceId TEXT, ServiceName TEXT, LastUpdatedTime DATETIME, LastUpdatedUser TEXT, ServiceType INTEGER, ServiceStatus INTEGER);
INSERT INTO ServiceDataHistory (ServiceId, ServiceName, LastUpdatedTime, LastUpdatedUser, ServiceType, ServiceStatus)
  VALUES ('0f8fad5b-d9cb-469f-a165-70867728950e', 'Orders', '2012-05-01 10:00:00', 'DOMAIN\pub', 2, 1);
CREATE TABLE AutoPostData (Id INTEGER PRIMARY KEY, SessionId TEXT, DataSource BLOB, StatusCode TEXT, ErrorMessage TEXT, CallBackServiceUrl TEXT, ProductType INTEGER);
INSERT INTO AutoPostData (SessionId, StatusCode, ErrorMessage, CallBackServiceUrl, ProductType) VALUES ('ap-1', 'OK', '', 'http://cb', 2);
CREATE TABLE AutoPostHistory (Id INTEGER PRIMARY KEY, SessionId TEXT, StartTime DATETIME, FinishTime DATETIME, ProductType INTEGER, CallBackServiceUrl TEXT, Status TEXT, ExecutionError TEXT, CallBackError TEXT);
INSERT INTO AutoPostHistory (SessionId, StartTime, FinishTime, ProductType, CallBackServiceUrl, Status) VALUES ('ap-1', '2012-05-01 10:00:00', '2012-05-01 10:01:00', 2, 'http://cb', 'RequestCompleted');
CREATE TABLE TransactionRoiData (Id INTEGER PRIMARY KEY, TxrTitle TEXT, DataFile TEXT, ActivityDateTime DATETIME, SAPSystem TEXT, SAPUser TEXT, SAPClient TEXT,
  RecordsUploaded INTEGER, RunErrors INTEGER, ReasonForRun TEXT, ManualUploadTime TEXT, ShuttleUploadTime TEXT, TimeSaved TEXT, TotalTimeSaved TEXT,
  RecordingMode TEXT, SAPTCode TEXT, RunfailReason TEXT, SessionId TEXT);
INSERT INTO TransactionRoiData (TxrTitle, ActivityDateTime, RecordsUploaded, RunErrors, SessionId) VALUES ('upload', '2012-05-01 10:00:00', 10, 0, '');
CREATE TABLE QueryRoiData (Id INTEGER PRIMARY KEY, QueryFileName TEXT, OutputFileName TEXT, SAPSystem TEXT, SAPUser TEXT, SAPClient TEXT, TalberenUserName TEXT,
  DateTimeOfRun DATETIME, TimeToExecute TEXT, NumberOfRecords INTEGER, ReasonForRun TEXT, TablesUsed TEXT, SessionId TEXT);
INSERT INTO QueryRoiData (QueryFileName, DateTimeOfRun, NumberOfRecords, SessionId) VALUES ('orders.qsq', '2012-05-01 10:00:00', 5, '');";

        /// <summary>
        /// Fills only the target box and clicks Next, leaving every other choice as the window
        /// first shows it; the tests expect a new SQLite database with the server schema at path.
        /// </summary>
        private static void CreateSqlite(ImporterWindow window, string path)
        {
            window.Get<TextBox>("CreatedDbTextBox").Text = path;
            window.Next();
        }

        /// <summary>Chooses migration from the old database into the new one and goes to the next page.</summary>
        private static void Migrate(ImporterWindow window, string oldPath, string newPath)
        {
            // Cleared so the test sees only the boxes raised by this step.
            window.Messages.Clear();
            window.Get<RadioButton>("MigrateRadioButton").Checked = true;
            window.Get<TextBox>("OldDbTextBox").Text = oldPath;
            window.Get<TextBox>("NewDbTextBox").Text = newPath;
            window.Next();
        }

        [Fact]
        public void CreatesANewSqliteDatabaseWithTheServerSchema()
        {
            // TempDb deletes any file left by an earlier run, so creation starts from nothing.
            string path = ImporterWindow.TempDb("created.db");
            using (var window = new ImporterWindow())
            {
                CreateSqlite(window, path);

                // Exactly one box, holding the success text in the culture the resources resolve
                // to.
                Assert.Equal(new[] { ImporterWindow.Strings.GetString("IDM_SQLiteCreationSuccess") }, window.Messages);
                Assert.Equal("10.5.0", ImporterWindow.Query(path, "SELECT Value FROM ManagerInfo WHERE InfoKey = 'Version'"));
                // SQLite returns COUNT(*) as a long, hence 2L; the two ServiceType rows and the
                // empty ServerDbCache come from the schema the importer writes.
                Assert.Equal(2L, ImporterWindow.Query(path, "SELECT COUNT(*) FROM ServiceType"));
                Assert.Equal(0L, ImporterWindow.Query(path, "SELECT COUNT(*) FROM ServerDbCache"));
            }
        }

        [Fact]
        public void MigratesAnOldDatabaseRewritingServerAndCentralUrls()
        {
            string oldPath = ImporterWindow.TempDb("old-10.3.1.db");
            // Query runs the whole multi-statement script on the new file, building a 10.3.1
            // database with one row in each table.
            ImporterWindow.Query(oldPath, OldDatabase);
            string newPath = ImporterWindow.TempDb("migrated.db");
            using (var window = new ImporterWindow())
            {
                // The target is created with the same window before migrating into it.
                CreateSqlite(window, newPath);
                Migrate(window, oldPath, newPath);
                // No box after Migrate means the window moved on to the page with the URL options
                // instead of refusing.
                Assert.Empty(window.Messages);

                window.Get<CheckBox>("NewServerUrlCheckBox").Checked = true;
                window.Get<TextBox>("NewServerUrlTextBox").Text = "http://NewHost/server/";
                window.Get<CheckBox>("CentralUrlCheckBox").Checked = true;
                var urls = window.Get<DataGridView>("dataGridView1");
                Assert.Equal("http://oldcentral", urls[0, 0].Value);
                urls[1, 0].Value = "http://NewCentral";
                window.Next();

                Assert.Equal(new[] { ImporterWindow.Strings.GetString("IDM_MigrationSuccess") }, window.Messages);
            }

            Assert.Equal("http://newhost/server/queryservice.svc/?Orders", ImporterWindow.Query(newPath, "SELECT ServiceUrl FROM ServiceData WHERE Id = '0f8fad5b-d9cb-469f-a165-70867728950e'"));
            Assert.Equal("http://newcentral", ImporterWindow.Query(newPath, "SELECT CentralUrl FROM ServiceData"));
            Assert.Equal("http://newcentral/scripts/orders.qsq", ImporterWindow.Query(newPath, "SELECT ScriptUrl FROM ServiceData"));
            // The other columns, and the history, auto-post and ROI tables, are copied as they
            // were.
            Assert.Equal(300L, ImporterWindow.Query(newPath, "SELECT CacheTimeout FROM ServiceData"));
            Assert.Equal(1L, ImporterWindow.Query(newPath, "SELECT COUNT(*) FROM ServiceDataHistory"));
            Assert.Equal("ap-1", ImporterWindow.Query(newPath, "SELECT SessionId FROM AutoPostData WHERE ProductType = 2"));
            Assert.Equal(1L, ImporterWindow.Query(newPath, "SELECT COUNT(*) FROM AutoPostHistory"));
            Assert.Equal(10L, ImporterWindow.Query(newPath, "SELECT RecordsUploaded FROM TransactionRoiData"));
            Assert.Equal(5L, ImporterWindow.Query(newPath, "SELECT NumberOfRecords FROM QueryRoiData"));
        }

        [Fact]
        public void MigratesA101DatabaseTurningTickCountsIntoTimeSpans()
        {
            string oldPath = ImporterWindow.TempDb("old-10.1.db");
            // A 10.1.0 database stores these times as tick counts; at 10,000,000 ticks a second,
            // 30000000000 ticks is 3000 s, or 00:50:00, and 600000000 ticks is 60 s, or 00:01:00,
            // the values checked below.
            ImporterWindow.Query(oldPath, OldDatabase.Replace("'10.3.1'", "'10.1.0'")
                + "UPDATE QueryRoiData SET TimeToExecute = '30000000000'; UPDATE TransactionRoiData SET ManualUploadTime = '600000000';");
            string newPath = ImporterWindow.TempDb("migrated-10.1.db");
            using (var window = new ImporterWindow())
            {
                CreateSqlite(window, newPath);
                Migrate(window, oldPath, newPath);
                // Clicking Next on the URL page with no box checked runs the migration without
                // rewriting any URL.
                window.Next();

                Assert.Equal(new[] { ImporterWindow.Strings.GetString("IDM_MigrationSuccess") }, window.Messages);
            }

            Assert.Equal("00:50:00", ImporterWindow.Query(newPath, "SELECT TimeToExecute FROM QueryRoiData"));
            Assert.Equal("00:01:00", ImporterWindow.Query(newPath, "SELECT ManualUploadTime FROM TransactionRoiData"));
        }

        [Fact]
        public void MigrationIntoADatabaseThatHoldsDataIsRefused()
        {
            string oldPath = ImporterWindow.TempDb("old-again.db");
            ImporterWindow.Query(oldPath, OldDatabase);
            string newPath = ImporterWindow.TempDb("filled.db");
            using (var window = new ImporterWindow())
            {
                CreateSqlite(window, newPath);
                // One row in QueryRoiData is enough for the target to count as holding data.
                ImporterWindow.Query(newPath, "INSERT INTO QueryRoiData (QueryFileName) VALUES ('x')");
                Migrate(window, oldPath, newPath);

                Assert.Equal(new[] { ImporterWindow.Strings.GetString("IDM_DataAlreadyExistsInDB") }, window.Messages);
                // Nothing was copied: ServiceData stays empty in the target.
                Assert.Equal(0L, ImporterWindow.Query(newPath, "SELECT COUNT(*) FROM ServiceData"));
            }
        }

        [Fact]
        public void SqlServerConnectionWithoutDatabaseNameIsRefused()
        {
            using (var window = new ImporterWindow())
            {
                // With SQL Server chosen, the box takes a connection string; this one names a
                // server but no database.
                window.Get<RadioButton>("rbtnCreateSql").Checked = true;
                window.Get<TextBox>("CreatedDbTextBox").Text = "Data Source=localhost;Integrated Security=True";
                window.Next();

                // The missing name is reported inside the general transfer error text, in a single
                // box.
                Assert.Equal(
                    new[] { string.Format(ImporterWindow.Strings.GetString("IDM_ErrorInTransfer"), ImporterWindow.Strings.GetString("IDM_DBName_NullOrEmpty")) },
                    window.Messages);
            }
        }
    }
}
