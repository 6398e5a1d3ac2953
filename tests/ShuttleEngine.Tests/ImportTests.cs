/*
 * Covers three import paths. A DataLoader project (.DLPrj) is parsed by DLFileReader into a
 * TxScript. An EasyTester file (.etf) points at such a project and is saved as a .TxR in the given
 * folder. ShuttleMetaData reads header values from a stored script's bytes. MakeProject writes the
 * three files a project needs: a VBS recording, a workbook, and the project file of 23
 * CRLF-separated fields that point at both.
 */
using System;
using System.IO;
using System.Linq;
using ShuttleEngine.CommandManager;
using ShuttleEngine.RenveLio;
using ShuttleEngine.ShuttleFile;
using Talberen.Transaction.MetaDataReader;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>Importing DataLoader projects and EasyTester files; the script metadata the server reads.</summary>
    public class ImportTests
    {
        /// <summary>A DataLoader project: its fields one a line (CRLF), its VBS program and its workbook.</summary>
        private static string MakeProject(string folder)
        {
            string program = Path.Combine(folder, "Orders.vbs");
            File.WriteAllText(program, string.Join("\r\n",
                "' recorded by DataLoader",
                "session.findById(\"wnd[0]/usr/ctxtVBAK-VBELN\").text = \"4711\"",
                "session.findById(\"wnd[0]\").sendVKey 0"));
            string book = Path.Combine(folder, "Orders.xls");
            // Row 2 holds the transaction, row 3 the field descriptions and row 4 the first data
            // row.
            Books.Write(book, "Orders",
                new[] { "", "***" },
                new[] { "VA02" },
                new[] { "Sales document", "Enter" },
                new[] { "4711", "0" });
            // Fields are positional and unused ones stay empty. Index 2 is the program, 6 the
            // title (it becomes +HT), 8 the workbook and 11 the sheet; the other values are read
            // as they stand.
            string[] fields = new string[23];
            for (int i = 0; i < fields.Length; i++)
                fields[i] = string.Empty;
            fields[2] = program;
            fields[6] = "Change orders";
            fields[8] = book;
            fields[11] = "Orders";
            fields[12] = "5";
            fields[13] = "4";
            fields[19] = "0";
            fields[20] = "1";
            string project = Path.Combine(folder, "Orders.DLPrj");
            File.WriteAllText(project, string.Join("\r\n", fields));
            return project;
        }

        [Fact]
        public void DataLoaderProjectBecomesAScript()
        {
            // TxApp's constructor supplies the script that the import fills.
            TxScript script = new TxApp(TxApp.Edition.transactionSHUTTLE).TxScript;

            // A null folder only fills the given script; the .etf test passes a folder and gets a
            // saved file.
            new DLFileReader().Parse(MakeProject(ScriptFileTests.NewFolder()), null, script);

            string[] lines = ScriptFileTests.Lines(script);
            Assert.Contains("+HTChange orders", lines);
            Assert.Contains("#S1Orders", lines);
            Assert.Contains("+SR4", lines);
            Assert.Contains("+SA2", lines);
            Assert.Contains("+TXVA02", lines);
            FieldCmd[] fields = script.CommandList.OfType<FieldCmd>().ToArray();
            // The first field maps to column A and carries the description from row 3 of the
            // workbook.
            Assert.Equal(new[] { "A", "Sales document" }, new[] { fields[0].MappedToValue, fields[0].Description });
            Assert.Equal(EnuMappingType.FIXEDVALUEUPLOAD, fields[1].MappingType);
        }

        [Fact]
        public void EasyTesterFileIsSavedAsScriptsAndFaultyOnesAreRefused()
        {
            string folder = ScriptFileTests.NewFolder();
            string etf = Path.Combine(folder, "Orders.etf");
            // The eighth line is the project path, so this .etf imports the project MakeProject
            // writes.
            File.WriteAllText(etf, string.Join("\r\n", "Orders", "False", "True", "True", "3.1", "[LastProt]", "", MakeProject(folder), "1", "True", ""));
            TxScript script = new TxApp(TxApp.Edition.transactionSHUTTLE).TxScript;
            DLFileReader reader = new DLFileReader();

            // Before the import, ValidateETF reports nothing. Afterwards it lists the .TxR that a
            // second import would overwrite.
            Assert.Empty(reader.ValidateETF(etf, folder));
            reader.Parse(etf, folder, script);

            string saved = Path.Combine(folder, "Orders.TxR");
            Assert.Equal(saved, script.TxRfilename);
            // The saved script opens with the schema line.
            Assert.Equal("'File Schema=11", File.ReadLines(saved).First());
            Assert.Contains("+TXVA02", ScriptFileTests.Lines(script));
            Assert.Equal(new[] { saved }, reader.ValidateETF(etf, folder));   // a second import would overwrite it

            // A three-line .etf has no project line, and reading it throws
            // IndexOutOfRangeException.
            File.WriteAllText(etf, string.Join("\r\n", "Orders", "False", "True"));
            Assert.Throws<IndexOutOfRangeException>(() => reader.ValidateETF(etf, folder));
        }

        [Fact]
        public void ServerReadsTheScriptsMetadata()
        {
            // Sets up the server edition, since this is the metadata the server reads.
            new TxApp(TxApp.Edition.ProServer);
            byte[] script = File.ReadAllBytes(ScriptFileTests.Data("AllCommands.TxR"));

            // ShuttleMetaData takes the script's raw bytes, not a path.
            ShuttleMetaData data = new ShuttleMetaData(script);

            Assert.True(data.LaunchGui);
            Assert.True(data.BackUpSapData);
            Assert.Equal("jdoe", data.CreatedBy);
            Assert.Equal("month end", data.RunReason);
            Assert.Equal("Orders", data.TxrTitle);
            Assert.Equal(3, data.LogonDelay);
            Assert.Equal(5, data.TxnDelay);
            Assert.Equal(1.5, data.AvgRecordTime);
            Assert.Equal("NSP", data.SAPSystem);
            Assert.Equal(RecordingMode.Batch, data.TxRecordingMode);
        }
    }
}
