using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using ShuttleEngine.ShuttleFile;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>GUI scripting runs through the helper process that GuiScriptingChannel starts.</summary>
    public class GuiScripting64bitTests
    {
        [Fact]
        public void GuiScriptingRunGoesThroughTheHelperWhoseSapGuiRunsEachRow()
        {
            string folder = ScriptFileTests.NewFolder();
            string path = GuiScriptingRunTests.Script(folder, "4", "9", "1");
            TxScript script = ScriptFileTests.Open(path);
            script.TxRfilename = path;
            script.runOptions = new TxScript.RunOptions { RunType = TxScript.RunType.Run };
            List<string> statuses = new List<string>();
            string[] logged = null;
            script.StatusChange += (sender, e) =>
            {
                lock (statuses) statuses.Add(e.Message);
                // The helper's engine saves the data file after each row (#XS1); the caller then saves its own copy of the
                // workbook at the end of the run, so the rows' messages are read as the helper left them.
                if (e.Message.StartsWith("Finished processing"))
                    logged = RunTests.Column(Path.Combine(folder, "Defaults.xls"), 2, 3);
            };

            // The helper's run goes step by step in the foreground: the user at its screen confirms each step.
            using (new System.Threading.Timer(state => Run("sh", "-c \"for w in $(xdotool search --name '^Step by Step$'); do xdotool windowfocus $w key Return; done\""), null, 0, 200))
            {
                Assert.True(script.PreRunChecks());
                script.Run(false, null);
            }

            // The helper's engine logs on and runs each row in its SAP GUI, on SU3 of the SAP stand-in; this process only waits.
            Assert.Contains(" Logging On SAP.", statuses);
            Assert.StartsWith("Finished processing 2 out of 3 transactions.", statuses[statuses.Count - 1]);
            Assert.Equal(new[] { "Transaction SU3 processed", "Entry 9 does not exist in USDEFAULTS-DATFM (check entry)", "Transaction SU3 processed" }, logged);
            // The last channel closed, the caller stopped the helper.
            Assert.DoesNotContain(Process.GetProcesses(), p =>
            {
                try { return File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains("GuiScriptingServer.exe"); }
                catch (IOException) { return false; }
            });
        }

        private static void Run(string file, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
        }
    }
}
