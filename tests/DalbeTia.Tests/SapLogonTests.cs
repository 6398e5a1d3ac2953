/*
 * Tests the logon paths of SapSystem. These are the logon dialog refusing a wrong password and
 * then accepting a right one, reuse of the connector after the first logon, value-help logons, the
 * ALF connection string for the web service, and the session timer. Drive answers the DlgSapLogon
 * dialog from a WinForms timer, one step per tick, and closes the dialog once its steps run out;
 * Enter and Cancel are such steps. SAPUtility.FirstLogon is static and shared across tests, so
 * each test sets it at its start.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalbeTia.Common;
using DalbeTia.SapTransaction;
using Talberen.Common.SapConnectorApi;
using Talberen.Common.SapConnectorApi.AutoLogon;
using Talberen.Common.SapLogonPad;
using Xunit;

namespace DalbeTia.Tests
{
    public class SapLogonTests
    {
        /// <summary>
        /// The static constructor points SAPLOGON_INI_FILE at this file before any member of the
        /// class is used.
        /// </summary>
        internal static readonly string IniFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "saplogon.ini");

        static SapLogonTests()
        {
            Environment.SetEnvironmentVariable("SAPLOGON_INI_FILE", IniFile);
        }

        /// <summary>
        /// A session of the user on the stand-in's NSP system, as the engine leaves it after logon.
        /// </summary>
        internal static SapSystem Logon(string user, string password, string pstrTxnCode)
        {
            SapSystem sapSystem = new SapSystem();
            sapSystem.Connector = new SapConnectorAppServer
            {
                AppServerAddress = "localhost", SystemNumber = "00", Client = "800", UserName = user, Password = password,
                Language = "EN", EPAuthScheme = EPAuthScheme.Credentials
            };
            sapSystem.Connector.OpenConnection();
            sapSystem.PostSapLogonTasks(pstrTxnCode, false);
            return sapSystem;
        }

        /// <summary>
        /// Runs each step on the shown logon dialog in turn, as a user would, then closes it.
        /// Dispose the timer when the dialog is done.
        /// </summary>
        internal static Timer Drive(params Action<Form>[] steps)
        {
            // Every 200 ms, if the dialog is open and steps remain, the next step runs; if it is
            // open with none left, it is closed. Drive() with no steps closes any dialog on its
            // first tick, so a test passing none asserts that no dialog was needed.
            Timer timer = new Timer { Interval = 200 };
            int step = 0;
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.OfType<DlgSapLogon>().FirstOrDefault();
                if (dialog != null && step < steps.Length)
                {
                    // The counter moves on as the step is taken. A refused logon keeps the same
                    // dialog open, so the next tick runs the next step on it.
                    steps[step++](dialog);
                }
                else if (dialog != null)
                {
                    dialog.Close();
                }
            };
            timer.Start();
            return timer;
        }

        internal static T Find<T>(Form dialog, string name) where T : Control
        {
            // Searches nested controls too; no match throws on the [0] index, and a control of
            // another type fails the cast.
            return (T)dialog.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Types client, user and password into the dialog and presses Log On.
        /// </summary>
        internal static Action<Form> Enter(string user, string password)
        {
            return d =>
            {
                // The client is fixed at 800; only user and password vary.
                Find<TextBox>(d, "txtClient").Text = "800";
                Find<TextBox>(d, "txtUserName").Text = user;
                Find<TextBox>(d, "txtPassword").Text = password;
                Find<Button>(d, "btnLogon").PerformClick();
            };
        }

        private static void Cancel(Form dialog)
        {
            Find<Button>(dialog, "btnCancel").PerformClick();
        }

        [Fact]
        public void LogonDialogRefusesAWrongPasswordThenOpensTheSessionAndProbesTheFunctionModules()
        {
            // Resets the static flag and the probe record, so this logon shows the dialog and
            // probes the function modules afresh.
            SAPUtility.FirstLogon = true;
            SAPUtility.RfcFunctionsAvailableObject = new RfcFunctionsAvailable();
            SapSystem sapSystem = new SapSystem { SapLogonIniFileName = IniFile };
            string refusal = null;
            // The first step enters a wrong password. The second reads lblError from the
            // still-open dialog, then enters the right one.
            using (Drive(Enter("DEVELOPER", "wrong"), d => { refusal = Find<Label>(d, "lblError").Text; Enter("DEVELOPER", "Init1234")(d); }))
            {
                sapSystem.SapLogon(null, false, "EN", "SU3", LaunchGui.No, true, true, string.Empty);
            }

            Assert.Contains("password", refusal, StringComparison.OrdinalIgnoreCase);
            Assert.True(sapSystem.Connector.IsConnectionOpen);
            Assert.Equal(new[] { "NSP", "DEVELOPER", "620" }, new[] { sapSystem.Connector.SystemName, sapSystem.Connector.UserName, sapSystem.KernelRelease });
            // The logon's probe sets all four function-module flags.
            RfcFunctionsAvailable probed = SAPUtility.RfcFunctionsAvailableObject;
            Assert.Equal(new[] { true, true, true, true }, new[] { probed.TxRfcReadTable, probed.RfcCallTransaction, probed.RfcCallTransaction_using, probed.Z_WS_TX_FM_0001 });

            // With the timer wanted the first logon is done: the next one reopens the same
            // connector without the dialog (a shown dialog would be closed, leaving no connector).
            sapSystem.CloseConnection(false);
            Assert.False(sapSystem.Connector.IsConnectionOpen);
            using (Drive())
            {
                sapSystem.SapLogon(null, false, "EN", "SU3", LaunchGui.No, true, true, string.Empty);
            }

            Assert.True(sapSystem.Connector.IsConnectionOpen);

            // After ResetLogon the dialog is shown again; cancelled, it leaves no connector.
            sapSystem.ResetLogon();
            using (Drive(Cancel))
            {
                sapSystem.SapLogon(null, false, "EN", "SU3", LaunchGui.No, true, true, string.Empty);
            }

            // Cancelling after ResetLogon leaves Connector null, not closed.
            Assert.Null(sapSystem.Connector);
        }

        [Fact]
        public void ValueHelpLogonUsesTheDialogUntilTheFirstLogonThenTheOpenConnector()
        {
            SAPUtility.FirstLogon = true;
            SapSystem sapSystem = new SapSystem();
            using (Drive(Cancel))
            {
                // Cancelling the dialog yields Disconnected and leaves no connector.
                Assert.Equal(SapSystem.F4HelpSapConnectionStatus.Disconnected, sapSystem.SapLogon(null, IniFile, "EN", string.Empty, string.Empty));
            }

            Assert.Null(sapSystem.Connector);

            using (Drive(Enter("CLERK", "Clerk#01")))
            {
                // After this dialog logon FirstLogon is false, so the third call, with Drive() and
                // no steps, connects without the dialog.
                Assert.Equal(SapSystem.F4HelpSapConnectionStatus.Connected, sapSystem.SapLogon(null, IniFile, "EN", string.Empty, string.Empty));
            }

            Assert.Equal("CLERK", sapSystem.Connector.SapConnectionObj.UserName);
            Assert.False(SAPUtility.FirstLogon);
            sapSystem.CloseConnection(false);
            using (Drive())
            {
                Assert.Equal(SapSystem.F4HelpSapConnectionStatus.Connected, sapSystem.SapLogon(null, IniFile, "EN", string.Empty, string.Empty));
            }

            sapSystem.CloseConnection(false);
        }

        [Fact]
        public void ConnectionStringForWebServiceHoldsTheDialogsLogonOrIsEmptyWhenCancelled()
        {
            SapSystem sapSystem = new SapSystem();
            string saved;
            using (Drive(Enter("CLERK", "Clerk#01")))
            {
                // The dialog's logon comes back as an ALF string, which ALFManager parses into a
                // connector with client and user that then opens.
                saved = sapSystem.GetConnectionStringForWebService("EN", true, IniFile, string.Empty);
            }

            ALFManager alfManager = new ALFManager();
            alfManager.GetLogonFieldsFromALFString(saved);
            Assert.Equal(new[] { "800", "CLERK" }, new[] { alfManager.SapConnector.Client, alfManager.SapConnector.UserName });
            alfManager.SapConnector.OpenConnection();
            Assert.True(alfManager.SapConnector.IsConnectionOpen);
            alfManager.SapConnector.CloseConnection(false);

            using (Drive(Cancel))
            {
                // A cancelled dialog yields an empty string.
                Assert.Equal(string.Empty, sapSystem.GetConnectionStringForWebService("EN", true, IniFile, string.Empty));
            }
        }

        [Fact]
        public void SessionTimerEndsTheLogonAndEndSessionReconnectsTheTransaction()
        {
            SapSystem sapSystem = Logon("DEVELOPER", "Init1234", "SU3");
            SAPUtility.FirstLogon = false;
            // StartTimer takes minutes: 5 gives an interval of 5 × 60000 = 300000 ms.
            sapSystem.StartTimer(5);
            // objTimer is private and is read by reflection; OnTick is invoked the same way below
            // to fire a tick without waiting the interval.
            Timer timer = (Timer)typeof(SapSystem).GetField("objTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sapSystem);
            Assert.Equal(new object[] { true, 300000 }, new object[] { timer.Enabled, timer.Interval });

            // The timeout elapses: the next logon has to go through the dialog again.
            typeof(Timer).GetMethod("OnTick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(timer, new object[] { EventArgs.Empty });
            // The tick sets FirstLogon back to true and stops the timer.
            Assert.True(SAPUtility.FirstLogon);
            Assert.False(timer.Enabled);

            // A BDC transaction is created so EndSession has a transaction proxy whose connection
            // it renews.
            sapSystem.Transaction = new TransactionFactory().InitTransactionObject(sapSystem.Connector, TransactionModes.BDC, "SU3", false, null, false);
            ERPConnect.R3Connection before = sapSystem.Connector.SapConnectionObj;
            // EndSession leaves the old R3Connection unreachable (its Ping fails) and opens a new
            // one, which the transaction's proxy now holds.
            sapSystem.EndSession();
            Assert.False(before.Ping());
            Assert.True(sapSystem.Connector.IsConnectionOpen);
            Assert.Same(sapSystem.Connector.SapConnectionObj, sapSystem.Transaction.Proxy.Connection);
            Assert.True(sapSystem.Transaction.Proxy.Connection.Ping());
            sapSystem.CloseConnection(false);
            Assert.False(sapSystem.Connector.IsConnectionOpen);
        }
    }
}
