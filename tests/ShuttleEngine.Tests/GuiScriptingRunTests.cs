using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SAPFEWSELib;
using ShuttleEngine.ShuttleFile;
using ShuttleEngine.UtilityFiles;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>
    /// A GUI-scripting run in the engine's own process. The engine builds as AnyCPU, where a GUI-scripting run goes to the
    /// 64-bit service; its in-process path is the one a 32-bit build takes, so the test gives the script that build's type.
    /// </summary>
    public class GuiScriptingRunTests
    {
        private const string Language = "wnd[0]/usr/txtUSDEFAULTS-LANGU", DateFormat = "wnd[0]/usr/ctxtUSDEFAULTS-DATFM";

        private static string GuiField(string name, string description, string command, string value)
        {
            return "+Fn" + name + "\r\n-Fn" + description + "\r\n+FC" + command + "\r\n" + value + "\r\n+FL0\r\n+FT\r\n+UT\r\n";
        }

        /// <summary>
        /// A GUI-scripting script on SU3 with its data file (language and date format of each row, log in column C): the steps as
        /// recorded, the transaction's start (which the run makes itself), language, date format, Save.
        /// </summary>
        internal static string Script(string folder, params string[] dateFormats)
        {
            Books.Write(Path.Combine(folder, "Defaults.xls"), "Sheet1", new[] { new[] { "Language", "Date format", "Log" } }.Concat(dateFormats.Select(d => new[] { "EN", d })).ToArray());
            string path = Path.Combine(folder, "Defaults.TxR");
            File.WriteAllText(path, "'File Schema=9\r\n#F1" + Path.Combine(folder, "Defaults.xls") + "\r\n#S1Sheet1\r\n#DSMicrosoft Excel\r\n#L1C\r\n#XS1,CLOSE\r\n#AL" + RunTests.Alf(folder) +
                "\r\n+SR2\r\n+SA0\r\n+BI2\r\n+TXSU3\r\n+SPMaintain Own User Defaults\r\n+SN0000\r\n" +
                GuiField("okcd.text", "Transaction start", "(\"wnd[0]/tbar[0]/okcd\").text = \"_TxFValTx_\"", "+Fv/nSU3") +
                GuiField("txtUSDEFAULTS-LANGU.text", "Logon language", "(\"" + Language + "\").text = \"_TxFValTx_\"", "*Fv!A") +
                GuiField("ctxtUSDEFAULTS-DATFM.text", "Date format", "(\"" + DateFormat + "\").text = \"_TxFValTx_\"", "*Fv!B") +
                GuiField("MainWindow.sendVKey()", "GuiMainWindow", "(\"wnd[0]\").sendVKey \"_TxFValTx_\"", "+Fv11"));
            return path;
        }

        [Fact]
        public void GuiScriptingRunReplaysEachRowInTheSapGuiSessionTheConnectionOpens()
        {
            // SAP GUI runs; the run's connection (USE_SAPGUI=1) opens its session there, on SU3 of the SAP stand-in.
            GuiApplication sapGui = new GuiApplication();
            string folder = ScriptFileTests.NewFolder();
            TxScript script = ScriptFileTests.Open(Script(folder, "4", "9", "1"));
            typeof(TxScript).GetField("_enuAssemblyType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, AssemblyType._32_Bit);
            script.runOptions = new TxScript.RunOptions { RunType = TxScript.RunType.Run };

            // A run in the foreground goes step by step: the user confirms each step.
            int steps = 0;
            Timer confirm = new Timer { Interval = 50 };
            confirm.Tick += (sender, e) =>
            {
                foreach (Form prompt in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    steps++;
                    prompt.Close();
                }
            };
            confirm.Start();
            try
            {
                Assert.True(script.PreRunChecks());
                script.Run(false, null);
            }
            finally
            {
                confirm.Dispose();
            }

            Assert.Equal(new[] { "Transaction SU3 processed", "Entry 9 does not exist in USDEFAULTS-DATFM (check entry)", "Transaction SU3 processed" },
                RunTests.Column(Path.Combine(folder, "Defaults.xls"), 2, 3));
            Assert.True(steps >= 5);
            Assert.Empty(sapGui.Children);
        }
    }
}
