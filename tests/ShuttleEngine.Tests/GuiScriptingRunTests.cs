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

        /// <summary>The script's steps as recorded: the transaction's start (which the run makes itself), language, date format, Save.</summary>
        [Fact]
        public void GuiScriptingRunReplaysEachRowInTheSapGuiSessionTheConnectionOpens()
        {
            // SAP GUI runs; the run's connection (USE_SAPGUI=1) opens its session there.
            GuiApplication sapGui = new GuiApplication();
            GuiTransaction su3 = new GuiTransaction("SU3", "SAPLSUU5", "Defaults {#} saved: {USDEFAULTS-LANGU} {USDEFAULTS-DATFM}", new GuiScreen("Maintain User Profile").Field(Language, "", true).Field(DateFormat, "", true));
            sapGui.AddTransaction(su3);
            string folder = ScriptFileTests.NewFolder();
            Books.Write(Path.Combine(folder, "Defaults.xls"), "Sheet1", new[] { "Language", "Date format", "Log" }, new[] { "DE", "1" }, new[] { "IT", "" }, new[] { "FR", "2" });
            string path = Path.Combine(folder, "Defaults.TxR");
            File.WriteAllText(path, "'File Schema=9\r\n#F1Defaults.xls\r\n#S1Sheet1\r\n#DSMicrosoft Excel\r\n#L1C\r\n#XS1,CLOSE\r\n#AL" + RunTests.Alf(folder) + "\r\n+SR2\r\n+SA0\r\n+BI2\r\n+TXSU3\r\n+SPMaintain User Profile\r\n+SN0000\r\n" +
                GuiField("okcd.text", "Transaction start", "(\"wnd[0]/tbar[0]/okcd\").text = \"_TxFValTx_\"", "+Fv/nSU3") +
                GuiField("txtUSDEFAULTS-LANGU.text", "Logon language", "(\"" + Language + "\").text = \"_TxFValTx_\"", "*Fv!A") +
                GuiField("ctxtUSDEFAULTS-DATFM.text", "Date format", "(\"" + DateFormat + "\").text = \"_TxFValTx_\"", "*Fv!B") +
                GuiField("MainWindow.sendVKey()", "GuiMainWindow", "(\"wnd[0]\").sendVKey \"_TxFValTx_\"", "+Fv11"));
            TxScript script = ScriptFileTests.Open(path);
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

            Assert.Equal(new[] { "Defaults 1 saved: DE 1", "Fill in required field USDEFAULTS-DATFM", "Defaults 2 saved: FR 2" }, RunTests.Column(Path.Combine(folder, "Defaults.xls"), 2, 3));
            Assert.Equal(2, su3.Documents.Count);
            Assert.True(steps >= 5);
            Assert.Empty(sapGui.Children);
        }
    }
}
