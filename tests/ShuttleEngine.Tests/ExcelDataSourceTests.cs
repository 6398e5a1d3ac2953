/*
 * Exercises the Excel data source that DataSourceFactory returns, on real .xls and .xlsx files
 * written with NPOI in a fresh temp folder, and reads the results back with NPOI, or with
 * SpreadsheetGear for cell colour. Open configures a source as a script would: error-marking
 * defaults, data from row 2, sheet Orders and log column E. Each test follows the engine's call
 * order: Validate before any read, then reads and writes against the current row, then Save or
 * Close before the file is inspected. The tests cover plain runs, header and line-item loops, BAPI
 * date conversion, validation failures, the workbook-view preview and byte-stream input for web
 * service calls.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using ShuttleEngine.ShuttleFile;
using SpreadsheetGear.Windows.Forms;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>The Excel source as the engine gets it from DataSourceFactory (SpreadsheetGear, on real files).</summary>
    public class ExcelDataSourceTests
    {
        internal static string NewFolder()
        {
            // A GUID folder name keeps each test's files apart, including those of other test
            // classes that reuse this helper.
            string folder = Path.Combine(Path.GetTempPath(), "ds-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Writes a workbook with one sheet, Orders, holding the rows given (row 1 first).</summary>
        private static string MakeBook(string folder, string name, params string[][] rows)
        {
            // The extension picks the format: .xls gets the binary HSSF workbook and any other
            // name gets XLSX. This lets the theory run the same rows through both formats.
            IWorkbook book = name.EndsWith(".xls") ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("Orders");
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                // Empty strings leave the cell uncreated rather than writing empty text, so
                // line-item rows have truly blank columns.
                for (int c = 0; c < rows[r].Length; c++)
                    if (rows[r][c].Length > 0)
                        row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            string path = Path.Combine(folder, name);
            // The stream is disposed before returning, so the file is closed when the source under
            // test opens it.
            using (FileStream stream = File.Create(path))
                book.Write(stream);
            return path;
        }

        private static ISheet ReadBack(string path)
        {
            // A fresh load from disk means the assertions see only what the source actually saved.
            using (FileStream stream = File.OpenRead(path))
                return WorkbookFactory.Create(stream).GetSheet("Orders");
        }

        /// <summary>The source for a script beside the data file (named without folder), set up as TxScript.InitDataSource does.</summary>
        private static IDataSourceManager Open(string path, bool useComObjectOnly = false)
        {
            // Resets the process-wide edition to the full one before the factory is asked for kind
            // 0.
            new TxApp(TxApp.Edition.transactionSHUTTLE);
            // Kind 0 is the Excel source. Only the folder of the script path matters, because the
            // bare file name set as DataSourceName below is looked up beside it.
            IDataSourceManager ds = DataSourceFactory.GetDataSourceObject(0, useComObjectOnly, Path.Combine(Path.GetDirectoryName(path), "Orders.TxR"), null);
            ds.ErrMarkType = ApplicationOptions.Instance.DataSourceDefaults.ErrMarkType;
            ds.ErrColor = ApplicationOptions.Instance.DataSourceDefaults.ErrColor;
            // Data begins at row 2, leaving row 1 as the header, so the first GetNextRow in each
            // test returns sheet row 2.
            ds.SetRanges(new RangeOfRows(2, 0).GetRangeArray());
            ds.GoogleSpreadsheetID = new GSpreadSheetIDCmd(string.Empty);
            ds.DataSourceName = new DatasourceNameCmd(Path.GetFileName(path));
            ds.RowSource = new RowSourceCmd("Orders");
            // Log column E is zero-based index 4, which is why the read-back checks use
            // GetCell(4).
            ds.LogCol = new LogCol("E");
            return ds;
        }

        /// <summary>
        /// Columns are named by sheet column letter to tell GetNextRow which cells to copy. For
        /// example, Columns("A", "B") pulls columns A and B of each row.
        /// </summary>
        private static DataTable Columns(params string[] names)
        {
            DataTable table = new DataTable();
            foreach (string name in names)
                table.Columns.Add(name);
            return table;
        }

        [Theory]
        [InlineData("Orders.xlsx")]
        [InlineData("Orders.xls")]
        public void RunReadsRowsAndWritesLogSapValuesAndDownloads(string name)
        {
            // Two data rows under a header, so two reads succeed and the third GetNextRow returns
            // false.
            string path = MakeBook(NewFolder(), name, new[] { "Order", "Date" }, new[] { "4711", "20240105" }, new[] { "4712", "20240106" });
            // A run asks for Office automation (TxScript.InitDataSource(true)).
            IDataSourceManager ds = Open(path, true);
            // Even with useComObjectOnly true, the factory returns the SpreadsheetGear source.
            Assert.IsType<SpreadSheetGear>(ds);
            TxScript.LogStructure log = new TxScript.LogStructure { LogField = "E" };
            // Validate checks the file and the sheet, and must come before GetTableList and any
            // read; see ValidateRefusesMissingSheetAndMissingFile for its failures.
            ds.Validate(ref log);
            Assert.Equal(new[] { "Orders" }, ds.GetTableList());
            Assert.True(ds.RowsourceExists("Orders"));
            // IV is column 256, the last column in the 256-column .xls format. IW, column 257,
            // exists only in .xlsx, so the second assertion flips with the file type.
            Assert.True(ds.FieldExists("IV", "Orders"));
            Assert.Equal(name.EndsWith(".xlsx"), ds.FieldExists("IW", "Orders"));

            DataTable table = Columns("A", "B");
            // Each GetNextRow appends the next data row to the table and makes it the current row.
            // The first call gives sheet row 2.
            Assert.True(ds.GetNextRow(ref table, TxScript.RunType.Run, string.Empty, null));
            Assert.Equal(new object[] { "4711", "20240105" }, table.Rows[0].ItemArray);
            log.LogError = true;
            log.LogFieldMsg = "Order 4711 is locked";
            // WriteLog writes the message into column E of the current row (row 2). With LogError
            // set, it also marks the cell with the error colour.
            ds.WriteLog(log);
            Assert.True(ds.GetNextRow(ref table, TxScript.RunType.Run, string.Empty, null));
            // Each pair is a target and a value. "C.3" lands in column C of sheet row 3, the row
            // just read, and the value keeps its leading zeros as text.
            ds.Write(new[,] { { "C.3", "0000081234" } }, false);
            log.LogError = false;
            log.LogFieldMsg = "Document 81234 saved";
            ds.WriteLog(log);
            DataSet downloads = new DataSet();
            downloads.Tables.Add(Columns("Field", "Value", "Cell"));
            // A download row names a field, its value and a target cell, so D3 receives "99.50" as
            // text.
            downloads.Tables[0].Rows.Add("VBAK-NETWR", "99.50", "D3");
            ds.WriteDownloadData(downloads);
            // There is no row 4, so the call returns false and the table stays at two rows.
            Assert.False(ds.GetNextRow(ref table, TxScript.RunType.Run, string.Empty, null));
            Assert.Equal(2, table.Rows.Count);
            // Save comes before Close, and the read-back below opens the file from disk
            // afterwards.
            ds.Save();
            ds.Close(true);

            ISheet sheet = ReadBack(path);
            Assert.Equal("Order 4711 is locked", sheet.GetRow(1).GetCell(4).StringCellValue);
            Assert.Equal("Document 81234 saved", sheet.GetRow(2).GetCell(4).StringCellValue);
            Assert.Equal("0000081234", sheet.GetRow(2).GetCell(2).StringCellValue);
            Assert.Equal("99.50", sheet.GetRow(2).GetCell(3).StringCellValue);
            // The error row is marked with the error colour, the posted row is not.
            SpreadsheetGear.IRange cells = SpreadsheetGear.Factory.GetWorkbook(path).Worksheets["Orders"].Cells;
            // The default error colour is RGB 255, 153, 0. Comparing ToArgb values avoids
            // depending on how each side stores the colour.
            Assert.Equal(SpreadsheetGear.Color.FromArgb(255, 153, 0).ToArgb(), cells["E2"].Interior.Color.ToArgb());
            Assert.NotEqual(SpreadsheetGear.Color.FromArgb(255, 153, 0).ToArgb(), cells["E3"].Interior.Color.ToArgb());
        }

        [Fact]
        public void LoopReadsLineItemsUnderTheirHeader()
        {
            // Column A holds the record type: H is a header with its order in B, and D is a line
            // item with its item in C. Sheet rows 2 to 6 form two groups: 4711 with items 10 and
            // 20, and 4712 with item 30.
            string path = MakeBook(NewFolder(), "Orders.xlsx", new[] { "ID", "Order", "Item" },
                new[] { "H", "4711", "" }, new[] { "D", "", "10" }, new[] { "D", "", "20" }, new[] { "H", "4712", "" }, new[] { "D", "", "30" });
            IDataSourceManager ds = Open(path);
            TxScript.LogStructure log = new TxScript.LogStructure { LogField = "E" };
            ds.Validate(ref log);
            // With this loop on column A using H and D, item reads return true for the D rows
            // after the current header. They return false once the next H row is reached.
            DoWhileCmd loop = new DoWhileCmd("A", "H", "D", false, string.Empty);
            DataTable headers = Columns("B"), items = Columns("C");

            // The "H@A" filter makes header reads land only on rows whose column A is H, passing
            // over the line items.
            Assert.True(ds.GetNextRow(ref headers, TxScript.RunType.Run, "H@A", null));
            Assert.True(ds.GetNextRow(ref items, loop, TxScript.RunType.Run, null));
            Assert.True(ds.GetNextRow(ref items, loop, TxScript.RunType.Run, null));
            // This read stops at row 5 (the next H) without consuming it, so the following header
            // read still returns 4712.
            Assert.False(ds.GetNextRow(ref items, loop, TxScript.RunType.Run, null));
            Assert.True(ds.GetNextRow(ref headers, TxScript.RunType.Run, "H@A", null));
            Assert.True(ds.GetNextRow(ref items, loop, TxScript.RunType.Run, null));
            Assert.False(ds.GetNextRow(ref items, loop, TxScript.RunType.Run, null));
            // No H row follows row 5, so the header read returns false.
            Assert.False(ds.GetNextRow(ref headers, TxScript.RunType.Run, "H@A", null));

            Assert.Equal(new[] { "4711", "4712" }, Values(headers));
            Assert.Equal(new[] { "10", "20", "30" }, Values(items));

            // A validate run logs each line item on its own row.
            ds.WriteLineItemLog(new TxScript.LogStructure { LogField = "E", LogError = true, LogFieldMsg = "Item 20: no such material" }, "4");
            ds.Save();
            // WriteLineItemLog's second argument is the sheet row. Row 4 holds item 20, which
            // NPOI's zero-based GetRow(3) reads back.
            Assert.Equal("Item 20: no such material", ReadBack(path).GetRow(3).GetCell(4).StringCellValue);
        }

        [Fact]
        public void BapiRowTurnsDatesIntoSapFormat()
        {
            // The date is stored as text in a form that is parsed with the installed UI culture.
            string path = MakeBook(NewFolder(), "Orders.xlsx", new[] { "Order", "Date" }, new[] { "4711", "01/05/2024" });
            IDataSourceManager ds = Open(path);
            ds.IsBapiShuttleFile = true;
            TxScript.LogStructure log = new TxScript.LogStructure { LogField = "E" };
            ds.Validate(ref log);
            DataSet run = new DataSet();
            // Each column name joins the sheet column and the BAPI field with <#>. The Type=Date
            // extended property on the second column asks for conversion to yyyyMMdd.
            DataTable combined = Columns("A<#>SALESDOCUMENT", "B<#>REQ_DATE");
            // The read result is checked under this table name.
            combined.TableName = "CombinedTable";
            combined.Columns[1].ExtendedProperties.Add("Type", "Date");
            run.Tables.Add(combined);

            Assert.True(ds.GetNextRowForBapi(run, TxScript.RunType.Run, string.Empty, null));
            // The expected value parses the same text with the installed UI culture and formats it
            // as yyyyMMdd, so the test does not depend on a fixed locale.
            Assert.Equal(new object[] { "4711", DateTime.Parse("01/05/2024", System.Globalization.CultureInfo.InstalledUICulture).ToString("yyyyMMdd") },
                run.Tables["CombinedTable"].Rows[0].ItemArray);
            // There is only one data row, so the second read returns false.
            Assert.False(ds.GetNextRowForBapi(run, TxScript.RunType.Run, string.Empty, null));
        }

        [Fact]
        public void ValidateRefusesMissingSheetAndMissingFile()
        {
            string folder = NewFolder();
            // A workbook holding only a header row is enough, since the check fails on the sheet
            // name before any row is read.
            IDataSourceManager ds = Open(MakeBook(folder, "Orders.xlsx", new[] { "Order" }));
            ds.RowSource = new RowSourceCmd("Deliveries");
            TxScript.LogStructure log = new TxScript.LogStructure { LogField = "E" };
            Exception missingSheet = Assert.ThrowsAny<Exception>(() => ds.Validate(ref log));
            // The exception type is compared by name only.
            Assert.Equal("DataSourceException", missingSheet.GetType().Name);
            Assert.Equal("Sheet named \"Deliveries\" not found in SHUTTLE file.", missingSheet.Message);

            // This file is never created, so DatasourceExists is false and Validate fails with the
            // full path in its message.
            string missing = Path.Combine(folder, "Missing.xls");
            ds = Open(missing);
            Assert.False(ds.DatasourceExists());
            Exception missingFile = Assert.ThrowsAny<Exception>(() => ds.Validate(ref log));
            Assert.Equal("Data file '" + missing + "' doesn't exist.", missingFile.Message);
        }

        [Fact]
        public void PreviewShowsTheSheetInAWorkbookViewAndSavesItBack()
        {
            string folder = NewFolder();
            IDataSourceManager ds = Open(MakeBook(folder, "Orders.xls", new[] { "Order", "Date" }, new[] { "4711", "20240105" }));
            // The WorkbookView sits on a shown form, and both are disposed when the block ends.
            using (Form form = new Form())
            using (WorkbookView view = new WorkbookView { Dock = DockStyle.Fill })
            {
                form.Controls.Add(view);
                form.Show();
                string[] rowSources = null;
                // rowSources starts null and comes back filled with the workbook's sheet names,
                // while the view shows the sheet's cells.
                ds.GeneratePreview(view, false, ref rowSources, true, false);
                Assert.Equal(new[] { "Orders" }, rowSources);
                Assert.Equal("Orders", view.ActiveWorksheet.Name);
                Assert.Equal("4711", view.ActiveWorksheet.Cells["A2"].Text);
                // Drawing to a bitmap renders the view once; the image itself is discarded.
                using (Bitmap shot = new Bitmap(view.Width, view.Height))
                    view.DrawToBitmap(shot, new Rectangle(0, 0, view.Width, view.Height));

                string copy = Path.Combine(folder, "Copy.xlsx");
                // SavePreview writes the named sheet from the view to a new file. Here the .xls
                // source is saved as an .xlsx copy that NPOI reads back.
                ds.SavePreview(copy, "Orders", view);
                Assert.Equal("20240105", ReadBack(copy).GetRow(1).GetCell(1).StringCellValue);
            }
        }

        /// <summary>In a web service call the workbook is read from and saved to the request's stream.</summary>
        [Fact]
        public void WebServiceCallRunsOnTheRequestStream()
        {
            string path = MakeBook(NewFolder(), "Orders.xlsx", new[] { "Order" }, new[] { "4711" });
            // IsWebServiceCall is process-wide, so the finally block resets it and later tests go
            // back to files.
            ApplicationOptions.Instance.IsWebServiceCall = true;
            try
            {
                // Only a bare file name is given, because with the flag set the workbook comes
                // from DataSourceStream rather than from disk.
                IDataSourceManager ds = Open("Orders.xlsx", true);
                // The request's bytes stand in for the file and are assigned before Validate and
                // any read.
                ds.DataSourceStream = File.ReadAllBytes(path);
                TxScript.LogStructure log = new TxScript.LogStructure { LogField = "E", LogFieldMsg = "Order 4711 changed" };
                ds.Validate(ref log);
                DataTable table = Columns("A");
                Assert.True(ds.GetNextRow(ref table, TxScript.RunType.Run, string.Empty, null));
                ds.WriteLog(log);
                // Save puts the changed workbook back into DataSourceStream, which the assertion
                // parses from memory.
                ds.Save();
                using (MemoryStream stream = new MemoryStream(ds.DataSourceStream))
                    Assert.Equal("Order 4711 changed", WorkbookFactory.Create(stream).GetSheet("Orders").GetRow(1).GetCell(4).StringCellValue);
            }
            finally
            {
                ApplicationOptions.Instance.IsWebServiceCall = false;
            }
        }

        /// <summary>
        /// Collects the first column of each read row, in read order. Every value is expected to be
        /// a string.
        /// </summary>
        private static string[] Values(DataTable table)
        {
            string[] values = new string[table.Rows.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = (string)table.Rows[i][0];
            return values;
        }
    }
}
