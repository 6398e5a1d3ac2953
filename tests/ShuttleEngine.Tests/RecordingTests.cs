/*
 * Drives recording against the SAP system at localhost. Logon fills in and submits the logon
 * dialog from a WinForms timer while RecordingLogon is waiting on that dialog. After a successful
 * Logon, the tests record SU3, read BAPI structures and check a refused password. The value-help
 * test instead passes an encrypted connection string and expects the connection to be closed
 * afterwards. Date-format assertions read the current value through RunTests.DateFormat, because
 * the runs in RunTests change the user's stored format.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using ShuttleEngine.ShuttleFile;
using Talberen.Common.SapConnectorApi;
using Talberen.Common.SapConnectorApi.AutoLogon;
using Talberen.Common.SapLogonPad;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>Logon for recording, recording a transaction into the script, BAPI details and value help.</summary>
    public class RecordingTests
    {
        /// <summary>Logs on for recording through the logon dialog, typing the user's client, name and password.</summary>
        internal static bool Logon(TxScript script, string user, string password)
        {
            // The same saplogon.ini goes into the options and into SAPLOGON_INI_FILE before
            // RecordingLogon runs, since the dialog that reads the system list opens inside that
            // call.
            ApplicationOptions.Instance.SapDefaults.File_SapLogonIni = ScriptFileTests.Data("saplogon.ini");
            Environment.SetEnvironmentVariable("SAPLOGON_INI_FILE", ScriptFileTests.Data("saplogon.ini"));
            // Tick handlers run on the UI message loop, so the timer can reach the dialog shown
            // during RecordingLogon; polling every 200 ms covers the wait before it appears.
            Timer timer = new Timer { Interval = 200 };
            // entered makes the credentials go in only once: if the dialog is still open on a
            // later tick, as after a wrong password, it is closed instead, so RecordingLogon
            // returns rather than waiting.
            bool entered = false;
            timer.Tick += (sender, e) =>
            {
                // An early tick with no dialog open yet does nothing and waits for the next one.
                Form dialog = Application.OpenForms.OfType<DlgSapLogon>().FirstOrDefault();
                if (dialog == null)
                    return;
                if (entered)
                {
                    dialog.Close();
                    return;
                }

                entered = true;
                // Find with true searches nested containers, and [0] throws if a control name is
                // missing; client 800 matches the logon used by the other test classes.
                dialog.Controls.Find("txtClient", true)[0].Text = "800";
                dialog.Controls.Find("txtUserName", true)[0].Text = user;
                dialog.Controls.Find("txtPassword", true)[0].Text = password;
                ((Button)dialog.Controls.Find("btnLogon", true)[0]).PerformClick();
            };
            timer.Start();
            try
            {
                DalbeTia.Common.SAPUtility.FirstLogon = true;
                // The result is whether the logon succeeded; SU3 is the transaction handed to the
                // recording logon.
                return script.RecordingLogon(false, null, "SU3");
            }
            finally
            {
                // Disposing stops the timer, so no later tick can touch a dialog opened by another
                // test.
                timer.Dispose();
            }
        }

        [Fact]
        public void BatchInputRecordingAddsTheTransactionsScreensAndFieldsToTheScript()
        {
            TxScript script = new TxApp(TxApp.Edition.transactionSHUTTLE).TxScript;
            Assert.True(Logon(script, "DEVELOPER", "Init1234"));

            script.RecordingStart("SU3", 0, null);

            // One command's ToString can hold several lines, so each is split on NewLine before
            // whole lines are matched.
            string[] lines = ScriptFileTests.Lines(script).SelectMany(l => l.Split(new[] { Environment.NewLine }, StringSplitOptions.None)).ToArray();
            Assert.Contains("+TXSU3", lines);
            Assert.Contains("+BI1", lines);
            Assert.Contains("+TTMaintain Own User Data", lines);
            // SkipWhile finds the first +SP line; it and the two lines after it must be the
            // program, the screen number and the screen description, in that order.
            Assert.Equal(new[] { "+SPSAPLSUU5", "+SN0100", "-SPMaintain Own User Defaults" }, lines.SkipWhile(l => !l.StartsWith("+SP")).Take(3));
            Assert.Contains("-FnDate format", lines);
            // A recording takes the user's entries as SAP shows them.
            Assert.Equal(RunTests.DateFormat(), script.CommandList.OfType<FieldCmd>().Single(f => f.FieldName == "USDEFAULTS-DATFM").MappedToValue);
        }

        /// <summary>
        /// The wrong password leaves the dialog open, so the second tick closes it, Logon returns
        /// false and no connection stays open.
        /// </summary>
        [Fact]
        public void RecordingLogonRefusesAWrongPassword()
        {
            TxScript script = new TxApp(TxApp.Edition.transactionSHUTTLE).TxScript;

            Assert.False(Logon(script, "DEVELOPER", "wrong"));
            Assert.False(script.IsSAPConnectionOpen);
        }

        [Fact]
        public void BapiDetailDescribesTheChosenStructuresAndTables()
        {
            TxScript script = new TxApp(TxApp.Edition.transactionSHUTTLE).TxScript;
            Assert.True(Logon(script, "DEVELOPER", "Init1234"));

            // The first list names structures and export groups, the second tables; each becomes a
            // DataTable of that name with a FIELDNAME column.
            DataSet detail = script.GetBapiDetail("BAPI_USER_GET_DETAIL", new List<string> { "ADDRESS", "ExportOthers" }, new List<string> { "RETURN" });

            Assert.Equal(new[] { "FIRSTNAME", "LASTNAME", "FULLNAME" }, detail.Tables["ADDRESS"].Rows.Cast<DataRow>().Select(r => (string)r["FIELDNAME"]));
            Assert.Contains("MESSAGE", detail.Tables["RETURN"].Rows.Cast<DataRow>().Select(r => (string)r["FIELDNAME"]));
            Assert.Equal("USERNAME", detail.Tables["ExportOthers"].Rows[0]["FIELDNAME"]);
            // After logoff the detail call returns null rather than throwing.
            script.Sap_Logoff();
            Assert.Null(script.GetBapiDetail("BAPI_USER_GET_DETAIL", new List<string> { "ADDRESS" }, new List<string>()));
        }

        [Fact]
        public void ValueHelpLogsOnWithTheConnectionStringAndListsTheMatchingValues()
        {
            TxScript script = new TxApp(TxApp.Edition.transactionSHUTTLE).TxScript;
            // The value help gets an encrypted connection string rather than the engine's open
            // connection.
            string logon = Alf("Init1234");

            // The result maps each key to its value text; for the pattern *YYYY*, key 2 holds
            // MM/DD/YYYY.
            Dictionary<string, string> values = script.GetF4Help("USDEFAULTS-DATFM", "*YYYY*", 0, logon);

            Assert.Equal("MM/DD/YYYY", values["2"].Trim());
            // GetF4Help opens its own connection and has closed it again by the time it returns.
            Assert.False(script.IsSAPConnectionOpen);
            // A refused logon surfaces here as an exception, unlike RecordingLogon, which returns
            // false.
            Assert.ThrowsAny<Exception>(() => script.GetF4Help("USDEFAULTS-DATFM", "*", 0, Alf("wrong")));
        }

        private static string Alf(string password)
        {
            // Builds the same connection as RunTests.Alf but returns its encrypted string instead
            // of saving a file.
            return new ALFManager
            {
                SapConnector = new SapConnectorAppServer
                {
                    SystemName = "NSP", AppServerAddress = "localhost", SystemNumber = "00", Client = "800", UserName = "DEVELOPER", Password = password,
                    Language = "EN", EPAuthScheme = EPAuthScheme.Credentials
                }
            }.GetEncryptedSaveStringV8();
        }
    }
}
