/*
 * Loads a script file from the test output folder into a new engine and checks the parsed command
 * list. It checks each command's type, its key values in order, and the script line each one
 * prints back.
 */
using System;
using System.IO;
using System.Linq;
using ShuttleEngine.CommandManager;
using Xunit;

namespace ShuttleEngine.Tests
{
    public class TxScriptTests
    {
        [Fact]
        public void OpenedScriptGivesBackItsCommands()
        {
            // TxScript is reached through the app instance, so the app is built before the script
            // is opened.
            TxApp app = new TxApp(TxApp.Edition.transactionSHUTTLE);

            // The path is based on the output folder, so the script is found wherever the runner
            // places the test binaries.
            app.TxScript.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Orders.TxR"), string.Empty);

            // The engine puts its sheet-mapping command first; the script's own lines follow in order.
            ShuttleCommand[] commands = app.TxScript.CommandList.Cast<ShuttleCommand>().Skip(1).Take(7).ToArray();
            // After Skip(1), index 0 is the script's comment line, which prints back with its
            // leading quote.
            Assert.IsType<TextRow>(commands[0]);
            Assert.Equal("Orders.xls", Assert.IsType<DatasourceNameCmd>(commands[1]).Filename);
            Assert.IsType<RowSourceCmd>(commands[2]);
            Assert.Equal(0, Assert.IsType<DataSourceType>(commands[3]).Value);
            Assert.IsType<StartRow>(commands[4]);
            Assert.Equal(1, Assert.IsType<RunMode>(commands[5]).Value);
            Assert.Equal("VA02", Assert.IsType<SAPTxnName>(commands[6]).Text);
            // Comparing ToString of all seven commands pins each command's line prefix, so a
            // change to any prefix fails here.
            Assert.Equal(new[] { "'Change a sales order's delivery date", "#F1Orders.xls", "#S1Sheet1", "#DSMicrosoft Excel", "+SR2", "+BI1", "+TXVA02" },
                commands.Select(c => c.ToString()).ToArray());
        }
    }
}
