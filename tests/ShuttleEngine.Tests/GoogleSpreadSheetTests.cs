/*
 * Runs the Google sheet data source against a local store folder named by GDATA_STORE_FOLDER.
 * xUnit builds a new instance for each test, so the constructor gives every test an empty store.
 * Open sets credentials on the shared GoogleService, asks the factory for kind 3 and configures
 * the sheet, data from row 2 and log column E. In the first test, a preview saved from a
 * DataGridView creates the spreadsheet, a run reads and writes it, and GeneratePreview shows the
 * result. The second test covers validation failures.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using ShuttleEngine.ShuttleFile;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>The Google sheet source on the GData replacement's local store (GDATA_STORE_FOLDER).</summary>
    public class GoogleSpreadSheetTests
    {
        public GoogleSpreadSheetTests()
        {
            // Setting the variable per test instance keeps the tests' spreadsheets apart.
            Environment.SetEnvironmentVariable("GDATA_STORE_FOLDER", ExcelDataSourceTests.NewFolder());
        }

        private static IDataSourceManager Open(string spreadsheetId, string sheet = "Sheet1")
        {
            new TxApp(TxApp.Edition.transactionSHUTTLE);
            // The shared service gets its credentials before it is handed to the factory.
            GoogleService.Instance.SetUserCredentials("planner@example.com", "secret");
            IDataSourceManager ds = DataSourceFactory.GetDataSourceObject(3, false, "Orders.TxR", GoogleService.Instance);
            Assert.IsType<GoogleSpreadSheet>(ds);
            ds.SetRanges(new RangeOfRows(2, 0).GetRangeArray());
            ds.GoogleSpreadsheetID = new GSpreadSheetIDCmd(spreadsheetId);
            ds.DataSourceName = new DatasourceNameCmd("Orders");
            ds.RowSource = new RowSourceCmd(sheet);
            ds.LogCol = new LogCol("E");
            return ds;
        }

        /// <summary>A preview grid holding the header row and two orders, as the mapper shows it.</summary>
        private static DataGridView Grid(params string[][] rows)
        {
            // Eight rows by two columns leave blank rows below the data, and only the given cells
            // get values.
            DataGridView grid = new DataGridView { ColumnCount = 2, RowCount = 8 };
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    grid.Rows[r].Cells[c].Value = rows[r][c];
            return grid;
        }

        [Fact]
        public void SavedPreviewIsReadByARunThatWritesLogAndSapValues()
        {
            // With an empty id, SavePreview creates the spreadsheet, and GoogleSpreadsheetID then
            // holds the new id; the second test reuses it this way.
            IDataSourceManager ds = Open(string.Empty);
            ds.SavePreview("Orders", "Sheet1", Grid(new[] { "Order", "Date" }, new[] { "4711", "20240105" }, new[] { "4712", "20240106" }));
            Assert.Equal(new[] { "Sheet1" }, ds.GetTableList());

            // With warnings active on column F, the preview later shows the default Google warning
            // text in F of the logged row.
            TxScript.LogStructure log = new TxScript.LogStructure { LogField = "E", WarningLogField = "F", WarningLogActive = true };
            ds.Validate(ref log);
            DataTable table = new DataTable();
            table.Columns.Add("A");
            table.Columns.Add("B");
            Assert.True(ds.GetNextRow(ref table, TxScript.RunType.Run, string.Empty, null));
            log.LogError = true;
            log.LogFieldMsg = "Order 4711 is locked";
            // LogError true gives the log text the "Err: " prefix seen in the preview.
            ds.WriteLog(log);
            Assert.True(ds.GetNextRow(ref table, TxScript.RunType.Run, string.Empty, null));
            // "C.3" writes into column C of sheet row 3, the second data row.
            ds.Write(new[,] { { "C.3", "0000081234" } }, false);
            Assert.False(ds.GetNextRow(ref table, TxScript.RunType.Run, string.Empty, null));
            // Rows[1] is the second read, which is sheet row 3.
            Assert.Equal(new object[] { "4712", "20240106" }, table.Rows[1].ItemArray);
            ds.Close(true);

            DataGridView preview = new DataGridView();
            string[] rowSources = null;
            // Preview rows are zero-based sheet rows: Rows[0] is the header, Rows[1] is row 2 and
            // Rows[2] is row 3.
            ds.GeneratePreview(preview, false, false, ref rowSources, true, 1f);
            Assert.Equal(new[] { "Sheet1" }, rowSources);
            Assert.Equal("Date", preview.Rows[0].Cells[1].Value);
            Assert.Equal("Err: Order 4711 is locked", preview.Rows[1].Cells[4].Value);
            Assert.Equal(ApplicationOptions.Instance.DataSourceDefaults.WarningTextGoogle, preview.Rows[1].Cells[5].Value);
            Assert.Equal("0000081234", preview.Rows[2].Cells[2].Value);
        }

        [Fact]
        public void ValidateRefusesMissingSpreadsheetAndMissingSheet()
        {
            // This id has no spreadsheet in the store, so Validate fails. The message names the
            // data source, Orders, rather than the id.
            IDataSourceManager ds = Open("0123456789abcdef%Orders");
            TxScript.LogStructure log = new TxScript.LogStructure { LogField = "E" };
            Exception missingFile = Assert.ThrowsAny<Exception>(() => ds.Validate(ref log));
            Assert.Equal("Data file 'Orders' doesn't exist.", missingFile.Message);

            ds = Open(string.Empty);
            ds.SavePreview("Orders", "Sheet1", Grid(new[] { "Order" }));
            // Reopens with the id SavePreview stored, but names a sheet that was never created.
            ds = Open(ds.GoogleSpreadsheetID.Value, "Deliveries");
            Exception missingSheet = Assert.ThrowsAny<Exception>(() => ds.Validate(ref log));
            // Contains is used rather than Equal, so extra text around the sheet error still
            // passes.
            Assert.Contains("Sheet named \"Deliveries\" not found in SHUTTLE file.", missingSheet.Message);
        }
    }
}
