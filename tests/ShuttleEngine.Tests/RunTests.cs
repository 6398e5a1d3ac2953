/*
 * Runs SU3 scripts, written as text files, against the SAP system at localhost and checks the
 * messages the engine writes into the Excel data file's log column. Txr writes the data workbook,
 * an .alf logon file and the script lines, while Script and Field fill in the common SU3 parts.
 * Run opens, checks and runs a script, and Column and Set read and change cells through
 * SpreadsheetGear. Each test works in its own temp folder. The runs change the user's date format
 * in SAP, so tests that compare it call DateFormat. Tests that change static settings restore them
 * in finally.
 */
using System;
using System.IO;
using System.Linq;
using ShuttleEngine.ShuttleFile;
using Talberen.Common.SapConnectorApi;
using Talberen.Common.SapConnectorApi.AutoLogon;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>Runs of transaction scripts on an Excel data file against the SAP stand-in.</summary>
    public class RunTests
    {
        /// <summary>An automatic-logon file of the user on the stand-in's NSP system.</summary>
        internal static string Alf(string folder)
        {
            // The file is written beside the script, and Txr puts its path into the script's #AL
            // line.
            string path = Path.Combine(folder, "NSP.alf");
            ALFManager alf = new ALFManager
            {
                SapConnector = new SapConnectorAppServer
                {
                    SystemName = "NSP", AppServerAddress = "localhost", SystemNumber = "00", Client = "800", UserName = "DEVELOPER", Password = "Init1234",
                    Language = "EN", EPAuthScheme = EPAuthScheme.Credentials
                }
            };
            alf.Save(path, 1);
            return path;
        }

        /// <summary>The user's date format as SAP holds it now (USR01, read through RFC_READ_TABLE): the runs change it.</summary>
        internal static string DateFormat()
        {
            // A separate connection, not the script's, reads the stored value.
            SapConnector connector = new SapConnectorAppServer { AppServerAddress = "localhost", SystemNumber = "00", Client = "800", UserName = "DEVELOPER", Password = "Init1234", Language = "EN", EPAuthScheme = EPAuthScheme.Credentials };
            connector.OpenConnection();
            // ReadTable reads one field, DATFM, from the USR01 row of the user, so Result row 0,
            // column 0 is that value.
            ERPConnect.Utils.ReadTable read = new ERPConnect.Utils.ReadTable(connector.SapConnectionObj) { TableName = "USR01", WhereClause = "BNAME = 'DEVELOPER'" };
            read.AddField("DATFM");
            read.Run();
            // The connection is closed before Result is read, since Run has already filled it.
            connector.CloseConnection(false);
            return read.Result.Rows[0][0].ToString();
        }

        /// <summary>A script on SU3 logging into column logColumn, its data file holding the rows given (a header row first).</summary>
        internal static string Txr(string folder, string mode, string logColumn, string fields, params string[][] rows)
        {
            // rows[0] is the header row, so data starts at zero-based sheet row 1, where Column
            // and Set begin.
            Books.Write(Path.Combine(folder, "Defaults.xls"), "Sheet1", rows);
            string path = Path.Combine(folder, "Defaults.TxR");
            // +SR2 starts the run at sheet row 2, the first row under the header; the mode line,
            // SU3, its program and screen, and an OK-code field follow, then the caller's fields.
            File.WriteAllText(path, "'File Schema=9\r\n'Set the date format\r\n#F1Defaults.xls\r\n#S1Sheet1\r\n#DSMicrosoft Excel\r\n#L1" + logColumn + "\r\n#XS1,CLOSE\r\n#AL" + Alf(folder) + "\r\n+SR2\r\n+SA0\r\n" +
                mode + "\r\n+TXSU3\r\n+SPSAPLSUU5\r\n+SN0100\r\n" + Field("BDC_OKCODE", "+Fv=DEFA") + fields);
            return path;
        }

        /// <summary>The SU3 script setting the date format from column A, logging into column B.</summary>
        internal static string Script(string folder, string mode, params string[] dateFormats)
        {
            // Column A holds one date format per row, and the header Log names column B, which
            // receives the messages.
            return Txr(folder, mode, "B", Field("USDEFAULTS-DATFM", "*Fv!A"), new[] { new[] { "Date format", "Log" } }.Concat(dateFormats.Select(d => new[] { d })).ToArray());
        }

        internal static string Field(string name, string value)
        {
            // Each field command is the name line, the value line and three fixed lines after
            // them.
            return "+Fn" + name + "\r\n" + value + "\r\n+FL0\r\n+FT\r\n+UT\r\n";
        }

        internal static TxScript Run(string path, TxScript.RunType runType)
        {
            TxScript script = ScriptFileTests.Open(path);
            // RunType chooses the rows: every row, rows whose log shows an error, or rows with no
            // log yet.
            script.runOptions = new TxScript.RunOptions { RunType = runType };
            // PreRunChecks must pass before Run, so a false result fails here rather than inside
            // the run.
            Assert.True(script.PreRunChecks());
            script.Run(false, null);
            return script;
        }

        internal static string[] Column(string book, int column, int rows)
        {
            SpreadsheetGear.IWorksheet sheet = SpreadsheetGear.Factory.GetWorkbook(book).Worksheets[0];
            // Reads zero-based rows 1 to rows of one column as displayed text, skipping the header
            // at row 0.
            return Enumerable.Range(1, rows).Select(r => sheet.Cells[r, column].Text).ToArray();
        }

        /// <summary>Sets cells of the first sheet (row 1 is the header row).</summary>
        internal static void Set(string book, int column, params string[] values)
        {
            SpreadsheetGear.IWorkbook workbook = SpreadsheetGear.Factory.GetWorkbook(book);
            for (int r = 0; r < values.Length; r++)
                if (values[r] != null)
                    workbook.Worksheets[0].Cells[r + 1, column].Value = values[r];
            // Saved as Excel8 so the file stays the .xls that the script names.
            workbook.SaveAs(book, SpreadsheetGear.FileFormat.Excel8);
        }

        private const string Processed = "Transaction SU3 processed";

        [Fact]
        public void BatchInputRunWritesEachRowsMessageIntoTheLogColumn()
        {
            string folder = ScriptFileTests.NewFolder();
            // SAP rejects 9, so the second data row gets the error message and a fill colour
            // unlike the first row's.
            string path = Script(folder, "+BI1", "4", "9", "6");

            Run(path, TxScript.RunType.Run);

            string book = Path.Combine(folder, "Defaults.xls");
            Assert.Equal(new[] { Processed, "Entry 9 does not exist in USDEFAULTS-DATFM (check entry)", Processed }, Column(book, 1, 3));
            SpreadsheetGear.IWorksheet sheet = SpreadsheetGear.Factory.GetWorkbook(book).Worksheets[0];
            Assert.NotEqual(sheet.Cells[1, 1].Interior.Color.ToArgb(), sheet.Cells[2, 1].Interior.Color.ToArgb());
        }

        [Fact]
        public void RunOnErrorsRepostsOnlyTheRejectedRowsAndRunNotPostedOnlyTheUnloggedOnes()
        {
            string folder = ScriptFileTests.NewFolder();
            string path = Script(folder, "+BI1", "4", "9", "6", "2");
            string book = Path.Combine(folder, "Defaults.xls");
            // The first run posts 4, 6 and 2 and rejects 9 in the second data row.
            Run(path, TxScript.RunType.Run);

            // Row 2 now fails too; row 3 is mended: a rerun on errors takes row 3 alone.
            Set(book, 0, "8", "5");
            // Only the second data row, whose log holds an error, is rerun and now passes with 5;
            // the first row's 8 would be rejected but keeps its earlier processed message.
            Run(path, TxScript.RunType.RunOnErrors);
            Assert.Equal(new[] { Processed, Processed, Processed, Processed }, Column(book, 1, 4));

            // Clears the logs of the second and fourth data rows; the first and third keep their
            // processed message.
            Set(book, 1, null, string.Empty, null, string.Empty);
            // The unlogged rows get 4 and 3, which pass, and the logged rows get 9, which would
            // fail, so four processed logs show that the logged rows were skipped.
            Set(book, 0, "9", "4", "9", "3");
            Run(path, TxScript.RunType.RunNotPosted);
            Assert.Equal(new[] { Processed, Processed, Processed, Processed }, Column(book, 1, 4));
        }

        [Fact]
        public void StartRowAndStopAfterRowBoundTheRun()
        {
            string folder = ScriptFileTests.NewFolder();
            string path = Script(folder, "+BI1", "9", "4", "6", "9");
            // +SR3 starts at the second data row, and with +SA2 the run ends after two rows, so
            // only 4 and 6 run and both rows holding 9 stay unlogged.
            File.WriteAllText(path, File.ReadAllText(path).Replace("+SR2\r\n+SA0", "+SR3\r\n+SA2"));

            Run(path, TxScript.RunType.Run);

            Assert.Equal(new[] { string.Empty, Processed, Processed, string.Empty }, Column(Path.Combine(folder, "Defaults.xls"), 1, 4));
        }

        [Fact]
        public void AnEvaluationLicenceRunsNoMoreThanMaxRowsToRun()
        {
            string folder = ScriptFileTests.NewFolder();
            string path = Script(folder, "+BI1", "4", "6", "2");
            // MaxRowsToRun is static, so the old value is kept for finally to restore for the
            // other tests.
            int max = TxScript.MaxRowsToRun;
            TxScript script = ScriptFileTests.Open(path);
            script.runOptions = new TxScript.RunOptions { RunType = TxScript.RunType.Run, LicEval = true };
            // LastRunAsAppType is a shared option; it is set to ConnectApp for this run and set
            // back to None in finally.
            ShuttleEngine.AppOptions.ApplicationOptions.Instance.LastRunAsAppType = ShuttleEngine.AppOptions.ApplicationOptions.RunAsAppType.ConnectApp;
            TxScript.MaxRowsToRun = 2;
            try
            {
                Assert.True(script.PreRunChecks());
                script.Run(false, null);
            }
            finally
            {
                TxScript.MaxRowsToRun = max;
                ShuttleEngine.AppOptions.ApplicationOptions.Instance.LastRunAsAppType = ShuttleEngine.AppOptions.ApplicationOptions.RunAsAppType.None;
            }

            // With the limit at 2 the third row is never run, and its log stays empty.
            Assert.Equal(new[] { Processed, Processed, string.Empty }, Column(Path.Combine(folder, "Defaults.xls"), 1, 3));
        }

        [Fact]
        public void IfCommandPicksTheBranchByTheRowsData()
        {
            string folder = ScriptFileTests.NewFolder();
            // Rows whose column B is Y set the date format, and other rows take the else branch
            // and set the decimal notation; both read column A.
            string fields = "+IF!B=Y\r\n" + Field("USDEFAULTS-DATFM", "*Fv!A") + "+ES\r\n" + Field("USDEFAULTS-DCPFM", "*Fv!A") + "+EI\r\n";
            // The log goes to column C; the first data row holds 5 and N, the second 4 and Y.
            string path = Txr(folder, "+BI1", "C", fields, new[] { "Date format", "Own", "Log" }, new[] { "5", "N" }, new[] { "4", "Y" });

            Run(path, TxScript.RunType.Run);

            // Row 2 takes the else branch: 5 is no decimal notation.
            Assert.Equal(new[] { "Entry 5 does not exist in USDEFAULTS-DCPFM (check entry)", Processed }, Column(Path.Combine(folder, "Defaults.xls"), 2, 2));
        }

        [Fact]
        public void LoopSendsEachLineItemOfItsHeaderRow()
        {
            string folder = ScriptFileTests.NewFolder();
            // Column A tells header rows (H) from item rows (D); the loop sends DCPFM from column
            // C once for each item after its header.
            string fields = Field("USDEFAULTS-DATFM", "*Fv!B") + "+DoWhile A,H,D\r\n" + Field("USDEFAULTS-DCPFM", "@Fv!C") + "+Loop\r\n";
            string path = Txr(folder, "+BI1", "D", fields, new[] { "ID", "Date format", "Decimals", "Log" },
                new[] { "H", "4", "" }, new[] { "D", "", "X" }, new[] { "D", "", "Y" }, new[] { "H", "4", "" }, new[] { "D", "", "X" }, new[] { "D", "", "Z" });

            Run(path, TxScript.RunType.Run);

            // The transaction's message stands on the header row and on its last item; the other items point to it.
            string item = " Item row D: See log below", rejected = "Entry Z does not exist in USDEFAULTS-DCPFM (check entry)";
            // The first header's items X and Y pass, so it shows processed; the second fails on Z,
            // so both its header and its last item show the rejection.
            Assert.Equal(new[] { Processed, item, Processed, rejected, item, rejected }, Column(Path.Combine(folder, "Defaults.xls"), 3, 6));
        }

        [Theory]
        [InlineData("+BI0")]    // CATT
        [InlineData("+BI4")]    // WFM
        public void RecordingModesRunTheRowsAndLogTheirMessages(string mode)
        {
            string folder = ScriptFileTests.NewFolder();
            string path = Script(folder, mode, "4", "9");

            Run(path, TxScript.RunType.Run);

            Assert.Equal(new[] { Processed, "Entry 9 does not exist in USDEFAULTS-DATFM (check entry)" }, Column(Path.Combine(folder, "Defaults.xls"), 1, 2));
        }

        [Fact]
        public void LinkedScriptRunsAfterTheFirstOnItsOwnData()
        {
            string folder = ScriptFileTests.NewFolder();
            string next = Path.Combine(folder, "next");
            // The linked script is built in a subfolder so that its Defaults.xls does not
            // overwrite the main one, then copied up as Next.TxR with Next.xls.
            Directory.CreateDirectory(next);
            File.WriteAllText(Path.Combine(folder, "Next.TxR"), File.ReadAllText(Script(next, "+BI1", "6", "9")).Replace("Defaults.xls", "Next.xls"));
            File.Copy(Path.Combine(next, "Defaults.xls"), Path.Combine(folder, "Next.xls"));
            string path = Script(folder, "+BI1", "4");
            // #NT names the script to run after this one.
            File.AppendAllText(path, "#NT" + Path.Combine(folder, "Next.TxR") + "\r\n");
            TxApp.ApplicationEdition = TxApp.Edition.transactionSHUTTLE;
            TxScript script = ScriptFileTests.Open(path);
            script.TxRfilename = path;
            script.runOptions = new TxScript.RunOptions { RunType = TxScript.RunType.Run };
            // As the program does: the engine opens the linked script and asks for its run.
            int linked = 0;
            // The counter makes the handler run the linked script only on its first call with
            // IsRunLinkedScript set.
            script.ActionOnLinkedScript += (sender, e) =>
            {
                // The second call, with false, tells that the first script is open again.
                if (e.IsRunLinkedScript && ++linked == 1 && script.PreRunChecks())
                    script.Run(false, null);
            };

            // On failure the message joins the SyntaxError entries, with string arrays flattened
            // by commas.
            Assert.True(script.PreRunChecks(), string.Join("|", TxScript.SyntaxError.Cast<object>().Select(o => o is string[] a ? string.Join(",", a) : o.ToString())));
            script.Run(false, null);

            // The handler ran the linked script exactly once, and each script logged into its own
            // workbook.
            Assert.Equal(1, linked);
            Assert.Equal(new[] { Processed }, Column(Path.Combine(folder, "Defaults.xls"), 1, 1));
            Assert.Equal(new[] { Processed, "Entry 9 does not exist in USDEFAULTS-DATFM (check entry)" }, Column(Path.Combine(folder, "Next.xls"), 1, 2));
        }
    }
}
