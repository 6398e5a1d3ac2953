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
        public void GuiScriptingRunGoesThroughTheHelperWhichReportsItsStatusAndStops()
        {
            string folder = ScriptFileTests.NewFolder();
            string path = RunTests.Script(folder, "+BI2", "4", "9");
            File.WriteAllText(path, File.ReadAllText(path).Replace("#F1Defaults.xls", "#F1" + Path.Combine(folder, "Defaults.xls")));
            TxScript script = ScriptFileTests.Open(path);
            script.TxRfilename = path;
            script.runOptions = new TxScript.RunOptions { RunType = TxScript.RunType.Run };
            List<string> statuses = new List<string>();
            script.StatusChange += (sender, e) => { lock (statuses) statuses.Add(e.Message); };

            Assert.True(script.PreRunChecks());
            script.Run(false, null);

            // The helper's engine logs on and steps through both rows; this process only waits.
            Assert.Contains(" Logging On SAP.", statuses);
            Assert.Contains("Processing Data From Row 2.", statuses);
            Assert.StartsWith("Finished processing", statuses[statuses.Count - 1]);
            // The last channel closed, the caller stopped the helper.
            Assert.DoesNotContain(Process.GetProcesses(), p =>
            {
                try { return File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains("GuiScriptingServer.exe"); }
                catch (IOException) { return false; }
            });
        }
    }
}
