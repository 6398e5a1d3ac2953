/*
 * Writes BAPI scripts as the engine writes them, runs them through TxScript and checks the
 * results. Script writes the data workbook, builds a Bapi model of Import structures and puts its
 * serialized XML on the &BAPI: line of Users.TxR. Run opens that script, copies the function and
 * commit flag from the model onto the script and calls RunBapi. The assertions read the log and
 * read-back columns of the workbook, or the field lists the server interface reports. Global
 * ApplicationOptions flags set for a run or a field-list read are reset in finally blocks.
 */
using System.Collections;
using System.IO;
using System.Linq;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using ShuttleEngine.ShuttleFile;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>BAPI scripts: a run row by row against the SAP stand-in, and the server's field lists.</summary>
    public class BapiTests
    {
        /// <summary>A field of a BAPI parameter: uploaded from a column, read back into one, or a fixed value.</summary>
        private static Fields Field(string name, EnuMappingType mapping, string value)
        {
            // FieldType is always CHAR, and MappingType is the enum member's name. FieldValue
            // holds a column letter for upload and read mappings and the literal value for fixed
            // ones.
            return new Fields { Name = name, FieldType = "CHAR", MappingType = mapping.ToString(), FieldValue = value };
        }

        private static Structure Parameter(string name, params Fields[] fields)
        {
            Structure parameter = new Structure(name);
            parameter.Fields.AddRange(fields);
            return parameter;
        }

        /// <summary>
        /// A BAPI script on the data file's rows (a header row first), logging into logColumn; its model is
        /// written as the engine writes it (the compressed &amp;BAPI: line).
        /// </summary>
        private static string Script(string folder, string function, bool commit, string logColumn, Structure[] parameters, params string[][] rows)
        {
            Books.Write(Path.Combine(folder, "Users.xls"), "Sheet1", rows);
            Category category = new Category("Import");
            category.Structure.AddRange(parameters);
            Bapi bapi = new Bapi { Information = new Information { BAPIName = function, FunctionModuleName = function, CommitRequired = commit } };
            bapi.Information.Category.Add(category);
            string path = Path.Combine(folder, "Users.TxR");
            // The script names Users.xls, Sheet1, logColumn and the ALF from RunTests.Alf. The
            // other command lines are written as fixed text ahead of the &BAPI: line.
            File.WriteAllText(path, "'File Schema=9\r\n#F1Users.xls\r\n#S1Sheet1\r\n#DSMicrosoft Excel\r\n#L1" + logColumn + "\r\n#XS1,CLOSE\r\n#AL" + RunTests.Alf(folder) +
                "\r\n+SR2\r\n+SA0\r\n+BI3\r\n&BAPI:" + Controller.SerializeToXml(bapi, typeof(Bapi)) + "\r\n");
            return path;
        }

        private static string ChangeScript(string folder, params string[][] rows)
        {
            // The user comes from column A and the date format from column B, while
            // DEFAULTSX.DATFM is the fixed "X". The log goes to column C, and the header row is
            // prepended to the caller's rows.
            return Script(folder, "BAPI_USER_CHANGE", true, "C", new[]
            {
                Parameter("ExportOthers", Field("USERNAME", EnuMappingType.UPLOADFROMDS, "A")),
                Parameter("DEFAULTS", Field("DATFM", EnuMappingType.UPLOADFROMDS, "B")),
                Parameter("DEFAULTSX", Field("DATFM", EnuMappingType.FIXEDVALUEUPLOAD, "X"))
            }, new[] { new[] { "User", "Date format", "Log" } }.Concat(rows).ToArray());
        }

        /// <summary>Runs the BAPI script as the engine's server run does: the model names the function and its commit.</summary>
        private static void Run(string path)
        {
            TxScript script = ScriptFileTests.Open(path);
            script.runOptions = new TxScript.RunOptions { RunType = TxScript.RunType.Run };
            // The run is marked as a Custom app type and reset to None even if an assertion fails.
            ApplicationOptions.Instance.LastRunAsAppType = ApplicationOptions.RunAsAppType.Custom;
            try
            {
                Assert.True(script.IsBapiShuttleFile);
                Assert.True(script.PreRunChecks());
                Bapi bapi = script.CommandList.OfType<Bapi>().Single();
                // The function module and commit flag are copied from the model onto the script
                // before RunBapi.
                script.FunctionModule = bapi.Information.FunctionModuleName;
                script.CommitRequired = bapi.Information.CommitRequired;
                script.RunBapi(false, null);
            }
            finally
            {
                ApplicationOptions.Instance.LastRunAsAppType = ApplicationOptions.RunAsAppType.None;
            }
        }

        [Fact]
        public void BapiRunPostsEachRowWithCommitAndReadsTheResultBack()
        {
            string folder = ScriptFileTests.NewFolder();
            Run(ChangeScript(folder, new[] { "CLERK", "9" }, new[] { "CLERK", "5" }));

            // Each data row is posted on its own. The first row's value 9 is rejected, but that
            // does not stop the second row, and each result is logged in its own row.
            Assert.Equal(new[] { "Entry 9 does not exist in DEFAULTS-DATFM (check entry)", "User CLERK has changed" }, RunTests.Column(Path.Combine(folder, "Users.xls"), 2, 2));

            string read = ScriptFileTests.NewFolder();
            Run(Script(read, "BAPI_USER_GET_DETAIL", false, "C", new[]
            {
                Parameter("ExportOthers", Field("USERNAME", EnuMappingType.UPLOADFROMDS, "A")),
                Parameter("DEFAULTS", Field("DATFM", EnuMappingType.READFROMSAP, "B"))
            }, new[] { "User", "Date format", "Log" }, new[] { "CLERK" }));
            // READFROMSAP writes the value read into column B. It is the "5" committed by the
            // previous run.
            Assert.Equal("5", RunTests.Column(Path.Combine(read, "Users.xls"), 1, 1)[0]);
        }

        [Fact]
        public void BapiFieldListsNameTheUploadedColumnsAndTheReadOutputs()
        {
            string path = Script(ScriptFileTests.NewFolder(), "BAPI_USER_GET_DETAIL", false, "C", new[]
            {
                Parameter("ExportOthers", Field("USERNAME", EnuMappingType.UPLOADFROMDS, "A")),
                Parameter("DEFAULTS", Field("DATFM", EnuMappingType.READFROMSAP, "B"), Field("DCPFM", EnuMappingType.UPLOADFROMDS, "D"))
            }, new[] { "User", "Date format", "Log" });
            // The web-service flag is set only while the field lists are read.
            ApplicationOptions.Instance.IsWebServiceCall = true;
            ArrayList lists;
            try
            {
                lists = ScriptFileTests.Open(path).ServerInterfaceObject.GetFieldListForBAPI();
            }
            finally
            {
                ApplicationOptions.Instance.IsWebServiceCall = false;
            }

            // List 0 holds the upload columns in model order (A, then D). List 1 holds the
            // READFROMSAP column B followed by LogField.
            Assert.Equal(new[] { "A", "D" }, ((ArrayList)lists[0]).Cast<FieldInfo>().Select(f => f.Name));
            Assert.Equal(new[] { "B", "LogField" }, ((ArrayList)lists[1]).Cast<FieldInfo>().Select(f => f.Name));
        }
    }
}
