/*
 * Drives the modal logon dialog from a Windows Forms timer. Drive is set up before the blocking
 * connection call opens the dialog, and each tick runs the next step on whichever logon dialog is
 * open. The test enters a wrong password, reads the error label, then enters the right one. It
 * then checks that the connector comes back open on the chosen system.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Talberen.Common.SapLogonPad;
using Xunit;

namespace Talberen.Common.SapConnectorApi.Tests
{
    public class LogonDialogTests
    {
        /// <summary>
        /// Runs each step on the shown logon dialog in turn, as a user would, then closes it.
        /// </summary>
        internal static void Drive(params Action<Form>[] steps)
        {
            // This timer raises Tick through the UI message loop, so it keeps firing while the
            // modal dialog runs its own loop.
            Timer timer = new Timer { Interval = 200 };
            // The closure captures the step counter, so it carries across ticks.
            int step = 0;
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.OfType<DlgSapLogon>().FirstOrDefault();
                // Ticks that come before the dialog opens do nothing, which lets Drive run before
                // the blocking call.
                if (dialog == null)
                {
                    return;
                }

                if (step < steps.Length)
                {
                    // Only one step runs per tick, so the dialog handles each click before the
                    // next step starts.
                    steps[step++](dialog);
                }
                else
                {
                    timer.Stop();
                    dialog.Close();
                }
            };
            timer.Start();
        }

        internal static T Find<T>(Form dialog, string name) where T : Control
        {
            // The search includes nested controls; indexing [0] throws if no control has that
            // name.
            return (T)dialog.Controls.Find(name, true)[0];
        }

        [Fact]
        public void DialogShowsARefusedLogonAndReturnsTheOpenConnectorOfTheChosenSystem()
        {
            SapConnector connector = new SapConnectorIni { Client = "800", UserName = "DEVELOPER", SAPLogonId = "S72 Quality" };
            string refusal = null;
            Drive(
                d => { Find<TextBox>(d, "txtPassword").Text = "wrong"; Find<Button>(d, "btnLogon").PerformClick(); },
                d => { refusal = Find<Label>(d, "lblError").Text; Find<TextBox>(d, "txtPassword").Text = "Init1234"; Find<Button>(d, "btnLogon").PerformClick(); });

            // The connector is passed by ref and may be replaced, so the checks below read it only
            // after the call.
            ConnectionProvider.GetConnection(ref connector, new LogonParametersAppOptions { SapLogonIniFileName = SapConnectorTests.IniFile, DefaultLogonLanguage = "EN" }, false, null);

            Assert.Contains("password", refusal, StringComparison.OrdinalIgnoreCase);
            Assert.True(connector.IsConnectionOpen);
            Assert.Equal("S72", connector.SystemName);
            Assert.Equal("localhost", ((SapConnectorIni)connector).MsgServerAddress);
            connector.CloseConnection(false);
        }
    }
}
