/*
 * Round-trips one run entry through the per-user SHUTTLElog.xml file and exports it to an .xlsx
 * workbook. LoadXMLFile is called before the entry is filled in and saved. The file then lands in
 * a subfolder named after the Windows user. Reloading and saving again must not duplicate the row.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using SpreadsheetGear;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>The run log SHUTTLElog.xml: a run's entry saved, loaded back and exported to a workbook.</summary>
    public class RunLogTests
    {
        [Fact]
        public void RunEntryIsSavedLoadedBackAndExported()
        {
            string folder = ScriptFileTests.NewFolder() + Path.DirectorySeparatorChar;
            LogViewerManager log = new TxApp(TxApp.Edition.transactionSHUTTLE).LogViewerManage;
            log.LoadXMLFile(folder, false);
            log.TxrTitle = "Orders.TxR";
            log.SAPSystem = "NSP";
            log.RecordsUploaded = 3;
            log.ManualUploadTime = TimeSpan.FromSeconds(90);
            log.ShuttleUploadTime = TimeSpan.FromSeconds(30);
            // The 3 minutes read back as TotalTimeSaved fit 3 records × (90 s manual − 30 s run) =
            // 180 s.
            log.Save(true);

            string file = Path.Combine(folder, Environment.UserName, "SHUTTLElog.xml");
            Assert.True(File.Exists(file));
            LogViewerManager reloaded = new LogViewerManager();
            reloaded.LoadXMLFile(folder, false);
            DataRow row = reloaded.LogViewerDataTable.Rows[0];
            Assert.Equal("Orders.TxR", row["TxrTitle"]);
            // RecordsUploaded comes back as a long, so the expected value is 3L.
            Assert.Equal(3L, row["RecordsUploaded"]);
            Assert.Equal(TimeSpan.FromMinutes(3), row["TotalTimeSaved"]);
            reloaded.Save();
            LogViewerManager again = new LogViewerManager();
            again.LoadXMLFile(folder, false);
            // Saving the reloaded log rewrites its one entry rather than appending a copy.
            Assert.Single(again.LogViewerDataTable.Rows);

            string export = Path.Combine(folder, "Log.xlsx");
            try
            {
                reloaded.Export("0:03:00", "3", export, "TRANSACTION");
            }
            catch (Win32Exception)
            {
                // The export is written, then opened in the desktop's spreadsheet program: none here.
            }
            IWorksheets sheets = Factory.GetWorkbook(export).Worksheets;
            // The exported sheet is the last one and carries the Log_ prefix; zero-based cell [2,
            // 0] holds the entry's title.
            Assert.StartsWith("Log_", sheets[sheets.Count - 1].Name);
            IRange cells = sheets[sheets.Count - 1].Cells;
            Assert.Equal("Orders.TxR", cells[2, 0].Text);
        }
    }
}
