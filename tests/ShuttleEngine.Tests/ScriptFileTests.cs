/*
 * Checks saving and opening of scripts. Each file schema must round-trip through a file and
 * through bytes. A save after SerializeCommandList must leave a .bak holding the older commands.
 * Snapshots must restore commands until deleted, and altered or unvalidated scripts must be
 * refused. Helpers for the other test classes live here too: Data resolves files beside the test
 * assembly, NewFolder gives each test a fresh temp folder, Lines renders commands as script text,
 * and Open loads a script into a new engine.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using ShuttleEngine.CommandManager;
using ShuttleEngine.ShuttleFile;
using ShuttleEngine.UtilityFiles;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>Opening and saving scripts: schemas 9, 10 and 11, byte[] scripts, the .bak copy, undo snapshots, refusals.</summary>
    public class ScriptFileTests
    {
        internal static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        internal static string NewFolder()
        {
            // A GUID per folder keeps tests from sharing files; the folders are left in place.
            string folder = Path.Combine(Path.GetTempPath(), "txr-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The script's lines as the engine writes them.</summary>
        internal static string[] Lines(TxScript script)
        {
            // Commands whose ToString returns null write no line and are dropped.
            return script.CommandList.Cast<ShuttleCommand>().Select(c => c.ToString()).Where(l => l != null).ToArray();
        }

        internal static TxScript Open(string path)
        {
            TxScript script = new TxApp(TxApp.Edition.transactionSHUTTLE).TxScript;
            script.Open(path, string.Empty);
            return script;
        }

        [Fact]
        public void EachSchemaIsSavedAndOpenedBackFromFileAndBytes()
        {
            TxScript script = Open(Data("Orders.TxR"));
            // Schema 11 is Unicode: a title beyond ANSI must come back unchanged.
            script.CommandList.Add(new TxRTitle("Aufträge ändern"));
            string folder = NewFolder();

            // Pairs each version with the first line it must write: C with schema 11, D with 9, E
            // with 10.
            foreach (var schema in new[] { (ShuttleFileVersion.C, "'File Schema=11"), (ShuttleFileVersion.D, "'File Schema=9"), (ShuttleFileVersion.E, "'File Schema=10") })
            {
                string path = Path.Combine(folder, schema.Item1 + ".TxR");
                // E comes last, after C and D have saved the title; the removed last command is
                // the title added above.
                if (schema.Item1 == ShuttleFileVersion.E)
                    script.CommandList.RemoveAt(script.CommandList.Count - 1);   // schema 10 keeps ANSI text only
                script.Save(path, (short)schema.Item1);
                // Save also sets TxRfilename to the new path.
                Assert.Equal(path, script.TxRfilename);
                Assert.Equal(schema.Item2, File.ReadLines(path).First());

                // Schema 9 leaves out the mapping pattern, which the engine then adds at the end.
                Func<TxScript, string[]> lines = s => schema.Item1 == ShuttleFileVersion.D ? Lines(s).OrderBy(l => l).ToArray() : Lines(s);
                TxScript reopened = Open(path);
                Assert.Equal(lines(script), lines(reopened));
                TxScript fromBytes = new TxScript();
                // Opening the same bytes must give the same commands as opening the file.
                fromBytes.Open(File.ReadAllBytes(path), string.Empty, string.Empty);
                Assert.Equal(lines(script), lines(fromBytes));
                // The title comes back as +HT with its umlauts for schemas 11 and 9; for schema 10
                // it was removed before saving.
                Assert.Equal(schema.Item1 != ShuttleFileVersion.E, Lines(reopened).Contains("+HTAufträge ändern"));
            }
        }

        [Fact]
        public void SaveAfterABackupPointKeepsTheOldCommandsInTheBakFile()
        {
            TxScript script = Open(Data("Orders.TxR"));
            // The commands as they stand here are what the next Save leaves in the .bak, so the
            // VA03 change made after this call reaches only the main file.
            script.SerializeCommandList();
            script.CommandList.Cast<ShuttleCommand>().OfType<SAPTxnName>().Single().Text = "VA03";
            string path = Path.Combine(NewFolder(), "Orders.TxR");

            script.Save(path, (short)ShuttleFileVersion.C);

            Assert.Equal(path, script.TxRfilename);
            string bak = Path.ChangeExtension(path, ".bak");
            // The .bak is accepted and still holds the old VA02 transaction.
            Assert.True(script.ValidatralneDorFile(bak));
            Assert.Contains("+TXVA02", Lines(Open(bak)));
            Assert.Contains("+TXVA03", Lines(Open(path)));
        }

        [Fact]
        public void SnapshotUndoesChangesUntilItIsDeleted()
        {
            TxScript script = Open(Data("Orders.TxR"));
            string[] original = Lines(script);

            script.CreatralneDorSnapShot();
            script.CommandList.RemoveAt(script.CommandList.Count - 1);
            // Restores the commands as they were when the snapshot was taken, undoing the removal.
            script.DeserializralneDorSnapShot();
            Assert.Equal(original, Lines(script));

            script.CreatralneDorSnapShot();
            // Once the snapshot is deleted, the later restore leaves the list alone, so the
            // removal stays.
            script.DeletralneDorSnapShot();
            script.CommandList.RemoveAt(script.CommandList.Count - 1);
            script.DeserializralneDorSnapShot();
            Assert.Equal(original.Length - 1, Lines(script).Length);
        }

        [Fact]
        public void HashedScriptThatWasChangedIsRefused()
        {
            string path = Path.Combine(NewFolder(), "Orders.TxR");
            Open(Data("Orders.TxR")).Save(path, (short)ShuttleFileVersion.C);
            // Schema 11 files are UTF-16, so they are read and written with Encoding.Unicode; line
            // index 2 is replaced by a Base64 block of other commands, changing the content after
            // it was saved.
            string[] lines = File.ReadAllLines(path, Encoding.Unicode);
            lines[2] = Convert.ToBase64String(Encoding.Unicode.GetBytes("#F1Other.xls\r\n#DSMicrosoft Excel\r\n+TXVA01\r\n"));
            File.WriteAllLines(path, lines, Encoding.Unicode);
            TxScript script = new TxApp(TxApp.Edition.transactionSHUTTLE).TxScript;

            // The file and byte overloads refuse it alike, and ValidatralneDorFile throws with a
            // message naming the backup file.
            Assert.Contains("File is Corrupt", Assert.Throws<ShuttleFileException>(() => script.Open(path, string.Empty)).Message);
            Assert.Contains("File is Corrupt", Assert.Throws<ShuttleFileException>(() => script.Open(File.ReadAllBytes(path), string.Empty, string.Empty)).Message);
            Assert.Contains("backup file", Assert.Throws<ShuttleFileException>(() => script.ValidatralneDorFile(path)).Message);
        }

        [Fact]
        public void SecuredTemplateThatCannotBeValidatedIsRefused()
        {
            TxScript script = new TxApp(TxApp.Edition.transactionSHUTTLE).TxScript;
            // The plain script text is only Base64-encoded, which SecureOpen and
            // ValidateSecureTemplate refuse.
            string plain = Convert.ToBase64String(Encoding.UTF8.GetBytes(File.ReadAllText(Data("Orders.TxR"))));

            Assert.Throws<Exception>(() => script.SecureOpen("Orders.TxR", plain));
            // A refused SecureOpen leaves CommandList empty.
            Assert.Empty(script.CommandList);
            Exception refused = Assert.Throws<Exception>(() => script.ValidateSecureTemplate(plain, "VA02", new ArrayList { plain }, 0));
            Assert.Equal("Shuttle template is corrupt", refused.Message);
        }
    }
}
