/*
 * Tests the SAP GUI scripting transaction in four ways: recording a user's steps into described
 * rows, replaying recorded rows with values taken from a sheet, loops and an IF over table-control
 * rows, and attaching to a session picked from a list. OpenGuiTransaction builds the transaction
 * as after logon. Steps builds the recorded-step table a run reads. Sheet wires the transaction's
 * Excel read and write events to a dictionary. WhenShown answers the engine's WinForms dialogs
 * from a timer, so it is set up before the call that shows the dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DalbeTia.Common;
using DalbeTia.Proxies;
using DalbeTia.SapTransaction;
using SAPFEWSELib;
using Talberen.Common.SapConnectorApi;
using Xunit;

namespace DalbeTia.Tests
{
    public class GuiScriptingTests
    {
        /// <summary>
        /// Scripting ids of controls on SU3's main window; the txt/ctxt prefix before the field
        /// name is kept in the rows' FNAM values.
        /// </summary>
        private const string Language = "wnd[0]/usr/txtUSDEFAULTS-LANGU";
        private const string DateFormat = "wnd[0]/usr/ctxtUSDEFAULTS-DATFM";

        /// <summary>
        /// The GUI scripting transaction as the engine creates it after logon; SAP GUI is logged on with the connector's user.
        /// </summary>
        private static Transaction OpenGuiTransaction(bool pblnAttach, string pstrTxnCode = "SU3")
        {
            // Reuses the RFC logon of the batch-input tests, then switches the connector to log on
            // through SAP GUI before the factory creates the scripting transaction.
            SapSystem sapSystem = BdcTransactionTests.LoggedOn(pstrTxnCode);
            sapSystem.Connector.EPLogonUsing = EPLogonUsing.SAPGUI;
            // pblnAttach is passed on to the factory; only the attaching test passes true, which
            // brings up the session list dialog.
            Transaction transaction = new TransactionFactory().InitTransactionObject(sapSystem.Connector, TransactionModes.GuiScripting, pstrTxnCode, pblnAttach, null, false);
            transaction.TransactionCode = pstrTxnCode;
            transaction.Options.TransactionMode = TransactionModes.GuiScripting;
            // Background is the default for replays; the recording test overrides it with
            // ProcessingModeAll.
            transaction.Options.ProcessingMode = TransactionProcessingModes.Background;
            return transaction;
        }

        private static GuiSession Session(GuiApplication app, int pintConnection, int pintSession)
        {
            // Picks the connection, then the session under it, e.g. (0, 0) is /app/con[0]/ses[0];
            // an index past the end throws.
            return (GuiSession)((GuiConnection)app.Children.ElementAt(pintConnection)).Sessions.ElementAt(pintSession);
        }

        /// <summary>
        /// Does the user's steps once the dialog of the given type is shown.
        /// </summary>
        private static void WhenShown<T>(Action<T> pobjSteps) where T : Form
        {
            // A WinForms timer ticks through the UI message loop, so its handler runs while the
            // engine's dialog is shown. It polls every 100 ms for an open form of type T.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (dialog != null)
                {
                    // The timer is stopped before the steps, so they run once even if a later tick
                    // fires while they are still running.
                    timer.Stop();
                    pobjSteps(dialog);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// The recorded steps as the engine hands them to a run: row 0 starts the transaction.
        /// </summary>
        private static SAPContext.BDCDATATable Steps(params string[][] parrSteps)
        {
            // Row 0 carries only FNAM "START", and each given step becomes the next row. Step i of
            // the arguments is therefore row i+1, which is how the tests index Rows later.
            SAPContext.BDCDATATable table = SAPContext.GetRfcObject<SAPContext.BDCDATATable>(true, false);
            table.AddRow().FNAM = "START";
            foreach (string[] step in parrSteps)
            {
                SAPContext.BDCDATAStructure row = table.AddRow();
                // Each step array is {command, field name, description, value}. The command holds
                // _TxFValTx_ where the recorded value was, as the recording test's rows show.
                row.VbsCommand = step[0];
                row.FNAM = step[1];
                row.Description = step[2];
                row.FVAL = step[3];
            }

            return table;
        }

        /// <summary>
        /// Hands the values read from SAP to a sheet: the first download row goes to cell C2.
        /// </summary>
        private static Dictionary<string, string> Sheet(SapGuiTransaction transaction)
        {
            // Reads of a cell not yet in the dictionary throw KeyNotFoundException, so tests set
            // cells such as A2 before Start.
            Dictionary<string, string> sheet = new Dictionary<string, string>();
            transaction.ReadExcelValue += address => sheet[address];
            transaction.WriteExcelValue += (address, value) => sheet[address] = value;
            SAPContext.BDCDATATable download = SAPContext.GetRfcObject<SAPContext.BDCDATATable>(true, false);
            // The download row's PROGRAM gives column and row joined by a dot. The value read from
            // SAP is written under the key "C2", which the tests read back.
            download.AddRow().PROGRAM = "C.2";
            transaction.Data.DownloadTable = download;
            return sheet;
        }

        [Fact]
        public void RecordingTurnsTheUsersStepsIntoRowsWithDescriptions()
        {
            GuiApplication app = new GuiApplication();
            Transaction transaction = OpenGuiTransaction(false);
            // With ProcessingModeAll, Start(true) records, and the RecordingInProgress dialog is
            // what triggers the scripted user steps below.
            transaction.Options.ProcessingMode = TransactionProcessingModes.ProcessingModeAll;
            GuiSession session = Session(app, 0, 0);
            // The dialog itself is left alone: the steps act on the SAP session, typing the
            // language, sending key 11 and finally closing the session.
            WhenShown<GuiScripting.RecordingInProgress>(dialog =>
            {
                ((GuiVComponent)session.FindById(Language)).Text = "EN";
                ((GuiFrameWindow)session.FindById("wnd[0]")).SendVKey(11);
                ((GuiConnection)session.Parent).CloseSession(session.Id);
            });

            Assert.Equal(ShuttleConnectorResult.Successful, transaction.Start(true));

            // Four rows result: the transaction start (T), the screen start (X) with its
            // dictionary description, and one row per user step. A step row holds the command
            // template in PROGRAM, the scripting name in FNAM, the typed value in FVAL and a
            // description.
            DataRow[] rows = transaction.Data.BdcDataDescTable.Select();
            Assert.Equal(4, rows.Length);
            Assert.Equal(new object[] { "T", "SU3" }, new[] { rows[0]["DYNBEGIN"], rows[0]["FNAM"] });
            Assert.Equal(new object[] { "X", "Maintain Own User Defaults" }, new[] { rows[1]["DYNBEGIN"], rows[1]["PROGRAM"] });
            Assert.Equal(new object[] { "(\"" + Language + "\").text = \"_TxFValTx_\"", "txtUSDEFAULTS-LANGU.text", "EN", "Logon language" },
                new[] { rows[2]["PROGRAM"], rows[2]["FNAM"], rows[2]["FVAL"], rows[2]["DESCRIPTION"].ToString().TrimEnd() });
            Assert.Equal(new object[] { "(\"wnd[0]\").sendVKey \"_TxFValTx_\"", "MainWindow.sendVKey()", "11", "GuiMainWindow" },
                new[] { rows[3]["PROGRAM"], rows[3]["FNAM"], rows[3]["FVAL"], rows[3]["DESCRIPTION"] });
        }

        [Fact]
        public void ReplayWithRowsOfValuesReadsEachStatusMessageAndSapKeepsTheLastValue()
        {
            new GuiApplication();
            SapGuiTransaction transaction = (SapGuiTransaction)OpenGuiTransaction(false);
            Dictionary<string, string> sheet = Sheet(transaction);
            // Row 1 takes the language from sheet cell A2 through the _GetSetAddress_A2 value. Row
            // 2 takes the date format set on each pass. Row 3 sends the key, and row 4 reads the
            // status bar text.
            transaction.Data.BdcDataTable = Steps(
                new[] { "(\"" + Language + "\").text = \"_TxFValTx_\"", "txtUSDEFAULTS-LANGU.text", "Logon language", "_GetSetAddress_A2" },
                new[] { "(\"" + DateFormat + "\").text = \"_TxFValTx_\"", "ctxtUSDEFAULTS-DATFM.text", "Date format", string.Empty },
                new[] { "(\"wnd[0]\").sendVKey \"_TxFValTx_\"", "MainWindow.sendVKey()", "GuiMainWindow", "11" },
                new[] { "(\"wnd[0]/sbar\").text = \"_TxFValTx_\"", "%GSVAL", "GuiStatusbar", string.Empty });
            // DYNBEGIN "?" on the status-bar row (FNAM %GSVAL) makes it the row whose text goes
            // out through the download row to C2, which is why sheet C2 equals the logged message
            // below.
            transaction.Data.BdcDataTable.Rows[4].DYNBEGIN = "?";

            List<string> messages = new List<string>();
            // Values 4, 9 and 1 are run in turn. SAP refuses 9, yet Start still returns Successful
            // and the error arrives in LogObject as type E. The third pass sets 1 again.
            foreach (string dateFormat in new[] { "4", "9", "1" })
            {
                // Reset on every pass because each run reads A2 through ReadExcelValue.
                sheet["A2"] = "EN";
                transaction.Data.BdcDataTable.Rows[2].FVAL = dateFormat;
                Assert.Equal(ShuttleConnectorResult.Successful, transaction.Start(false));
                messages.Add(transaction.Data.LogObject.MSGTY + " " + transaction.Data.LogObject.MSGTX);
                Assert.Equal(transaction.Data.LogObject.MSGTX, sheet["C2"]);
                if (dateFormat == "4")
                {
                    // A separate RFC logon reads USR01 while the GUI session stays open, showing
                    // the first pass saved its value.
                    SapSystem reader = BdcTransactionTests.LoggedOn("SU3");
                    Assert.Equal("4", BdcTransactionTests.DateFormat(reader));
                    reader.CloseConnection(false);
                }
            }

            transaction.CloseGuiConnection();
            Assert.Equal(new[] { "S Transaction SU3 processed", "E Entry 9 does not exist in USDEFAULTS-DATFM (check entry)", "S Transaction SU3 processed" }, messages);
        }

        [Fact]
        public void ReplayOnAScreenWithoutARecordedFieldReportsTheMissingControl()
        {
            new GuiApplication();
            Transaction transaction = OpenGuiTransaction(false);
            // Row 2 names a time-format control that the error below reports as not found. The run
            // still returns Successful, and its message joins the row's description and field
            // name.
            transaction.Data.BdcDataTable = Steps(
                new[] { "(\"" + Language + "\").text = \"_TxFValTx_\"", "txtUSDEFAULTS-LANGU.text", "Logon language", "EN" },
                new[] { "(\"wnd[0]/usr/ctxtUSDEFAULTS-TIMEFM\").text = \"_TxFValTx_\"", "ctxtUSDEFAULTS-TIMEFM.text", "Time format", "0" },
                new[] { "(\"wnd[0]\").sendVKey \"_TxFValTx_\"", "MainWindow.sendVKey()", "GuiMainWindow", "11" });

            Assert.Equal(ShuttleConnectorResult.Successful, transaction.Start(false));

            Assert.Equal("E", transaction.Data.LogObject.MSGTY);
            Assert.Equal("The control could not be found on the SAP screen: Time format - ctxtUSDEFAULTS-TIMEFM.text", transaction.Data.LogObject.MSGTX);
            ((SapGuiTransaction)transaction).CloseGuiConnection();
        }

        [Fact]
        public void IndexLoopFillsTheFreeTableRowsAndAnIfOnTheIndexFieldFindsTheMatchingRow()
        {
            // SU52's table control of the user's parameters shows the one the user has (BUK).
            const string Items = "wnd[0]/usr/tblSAPLSUU5TC_PARAMS";
            new GuiApplication();
            SapGuiTransaction transaction = (SapGuiTransaction)OpenGuiTransaction(false, "SU52");
            Dictionary<string, string> sheet = Sheet(transaction);
            // Marker rows are empty steps that only carry the loop and IF flags set below. The
            // material and quantity rows fill the table-control cells [0,0] and [1,0] of the
            // parameter columns.
            string[] marker = { string.Empty, string.Empty, string.Empty, string.Empty };
            string[] material = { "(\"" + Items + "/txtUSR05-PARID[0,0]\").text = \"_TxFValTx_\"", "txtUSR05-PARID.text", "Parameter ID", string.Empty };
            string[] quantity = { "(\"" + Items + "/txtUSR05-PARVA[1,0]\").text = \"_TxFValTx_\"", "txtUSR05-PARVA.text", "Parameter value", string.Empty };
            // As the engine hands over a DO loop over two line items, then an IF on the material column.
            SAPContext.BDCDATATable steps = transaction.Data.BdcDataTable = Steps(marker, material, quantity, marker, material, quantity, marker,
                marker, new[] { quantity[0], "%GSVAL", "Quantity", string.Empty }, marker,
                new[] { "(\"wnd[0]\").sendVKey \"_TxFValTx_\"", "MainWindow.sendVKey()", "GuiMainWindow", "11" });
            // The layout is: rows 1 and 4 open an index loop, rows 2-3 and 5-6 fill one table row
            // each, and row 7 ends the loop. Rows 8 to 10 are an IF around a read, and row 11
            // sends the key.
            foreach (int row in new[] { 1, 4 })
            {
                steps.Rows[row].IndexLoop = "X";
                // The loop field names the PARID column and stops at "[0", the column index, with
                // no row part.
                steps.Rows[row].IndexLoopFieldname = Items + "/txtUSR05-PARID[0";
            }

            steps.Rows[7].IndexLoop = "END";
            // The IF's left operand is a colon, the table path, a bar and the PARID column with *
            // for any row; it is compared with = to VKO. Row 9 ("?") then reads the PARVA cell of
            // the matching row, and row 10 ends the IF.
            steps.Rows[8].IfOnIndexField = "X";
            steps.Rows[8].LhsOperand = ":" + Items + "|txtUSR05-PARID[0,*]";
            steps.Rows[8].IfOperator = "=";
            steps.Rows[8].IfRhsOperand1 = "VKO";
            steps.Rows[9].DYNBEGIN = "?";
            steps.Rows[10].IfOnIndexField = "END";
            // VKO/1010 and WRK/1100 fill two free rows. The IF finds the VKO row, so its value
            // 1010 reaches sheet C2, as asserted below.
            steps.Rows[2].FVAL = "VKO";
            steps.Rows[3].FVAL = "1010";
            steps.Rows[5].FVAL = "WRK";
            steps.Rows[6].FVAL = "1100";

            Assert.Equal(ShuttleConnectorResult.Successful, transaction.Start(false));

            transaction.CloseGuiConnection();
            Assert.Equal(new[] { "S", "User parameters saved" }, new[] { transaction.Data.LogObject.MSGTY, transaction.Data.LogObject.MSGTX });
            Assert.Equal("1010", sheet["C2"]);
        }

        [Fact]
        public void AttachingToSapGuiUsesTheSessionPickedInTheList()
        {
            GuiApplication app = new GuiApplication();
            // Opens SAP GUI straight to the local system and logs on in the first session, then
            // CreateSession adds a second, so the list dialog has two entries.
            GuiConnection connection = app.OpenConnectionByConnectionString("/H/localhost/S/3200");
            GuiSession first = (GuiSession)connection.Sessions.ElementAt(0);
            ((GuiVComponent)first.FindById("wnd[0]/usr/txtRSYST-MANDT")).Text = "800";
            ((GuiVComponent)first.FindById("wnd[0]/usr/txtRSYST-BNAME")).Text = "DEVELOPER";
            ((GuiVComponent)first.FindById("wnd[0]/usr/pwdRSYST-BCODE")).Text = "Init1234";
            ((GuiFrameWindow)first.FindById("wnd[0]")).SendVKey(0);
            first.CreateSession();
            List<string> listed = null;
            WhenShown<GuiScripting.SessionList>(dialog =>
            {
                ComboBox sessions = dialog.Controls.OfType<ComboBox>().Single();
                listed = sessions.Items.Cast<string>().ToList();
                // Picks index 1, the second session. After the transaction closes its GUI
                // connection, only ses[0] is left, as the last two asserts show.
                sessions.SelectedIndex = 1;
                dialog.Controls.OfType<Button>().Single(b => b.Name == "OKButton").PerformClick();
            });

            SapGuiTransaction transaction = (SapGuiTransaction)OpenGuiTransaction(true);
            transaction.CloseGuiConnection();

            // Each entry shows the system name, session number and client, then the session id.
            Assert.Equal(new[] { "NSP (1) (800) - /app/con[0]/ses[0]", "NSP (2) (800) - /app/con[0]/ses[1]" }, listed);
            Assert.Equal("/app/con[0]/ses[0]", connection.Sessions.ElementAt(0).Id);
            Assert.Equal(1, connection.Sessions.Count);
        }
    }
}
