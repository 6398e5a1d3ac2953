/*
 * Checks the command layer of scripts. Every command in AllCommands.TxR must parse to its class
 * and write back as the same line. Unknown lines become TextRow entries counted in
 * TxScript.SyntaxError_Open, and those errors make PreRunChecks fail. The syntax check rejects bad
 * mappings and unbalanced +DoWhile/+Loop blocks. SyntaxError_Open and SyntaxError are static, so
 * each Open or check refreshes the shared state the assertions read next.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using ShuttleEngine.ShuttleFile;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>Commands: parsing and writing back, unknown lines, the syntax and pre-run checks, the rule files.</summary>
    public class CommandTests
    {
        /// <summary>The command class of each prefix in ShuttleCommand.PopulateHashTbl.</summary>
        private static readonly Type[] CommandTypes =
        {
            typeof(AE), typeof(AR), typeof(BD), typeof(DatasourceNameCmd), typeof(LogCol), typeof(ValidateLogCol), typeof(WarningLogCol),
            typeof(RowSourceCmd), typeof(LinkedScript), typeof(SaveDSonRun), typeof(FieldCmd), typeof(ALF), typeof(KC), typeof(RunMode),
            typeof(DelayBetweenTxn), typeof(DelayBeforeLogon), typeof(DataSourceType), typeof(ExtLogCol), typeof(ExtendedMessage),
            typeof(TxRTitle), typeof(IfCmd), typeof(ElseCmd), typeof(EndIfCmd), typeof(DoWhileCmd), typeof(LoopCmd), typeof(LaunchGUI),
            typeof(MultiByteColumn), typeof(MessageTranslation), typeof(LockTxR), typeof(RunOnErrorsCmd), typeof(RunNotPosted),
            typeof(SAPGuiRelease), typeof(ReadFromSap_Ignore), typeof(ReasonForRun), typeof(RecordTime), typeof(StopAfterRow),
            typeof(SkipFldIndicator), typeof(ScreenCmd), typeof(StartRow), typeof(SAPTxnName), typeof(SAPTxnDesc), typeof(TxVersion),
            typeof(TextRow), typeof(CatBdcDataTableCmd), typeof(CatParamsTableCmd), typeof(CatVarsTableCmd), typeof(CatSVarsTableCmd),
            typeof(CatVerbsTableCmd), typeof(CatDpFldTableCmd), typeof(CatDpForTableCmd), typeof(CatDpProTableCmd), typeof(CatDpTabTableCmd),
            typeof(MetaData_Comment), typeof(MetaData_CreatedBy), typeof(MetaData_DateTime), typeof(MetaData_PurposeForCreation),
            typeof(MetaData_SapSystem), typeof(TxGuid), typeof(NoProdServerWarning), typeof(ValidateRun), typeof(EndSession),
            typeof(AvgRecordTime), typeof(MappingPattern), typeof(BapiCommand), typeof(ConstructNote), typeof(GSpreadSheetIDCmd),
            typeof(MultipleSheetMapping), typeof(TimeStampLog), typeof(DocumentUploadCmd)
        };

        [Fact]
        public void EveryCommandIsReadToItsClassAndWrittenBackAsTheSameLine()
        {
            string path = ScriptFileTests.Data("AllCommands.TxR");

            TxScript script = ScriptFileTests.Open(path);

            // The expected set is every listed type except BapiCommand, which is checked on its
            // own below. Distinct and ordering by Name make repeats and file order irrelevant.
            Assert.Equal(CommandTypes.Where(t => t != typeof(BapiCommand)).OrderBy(t => t.Name), script.CommandList.Cast<object>().Select(c => c.GetType()).Distinct().OrderBy(t => t.Name));
            string[] written = ScriptFileTests.Lines(script).SelectMany(l => l.Split(new[] { Environment.NewLine }, StringSplitOptions.None)).ToArray();
            // A command's written text may span several lines, so it is split on NewLine. The
            // result must equal the file's lines after its first one.
            Assert.Equal(File.ReadAllLines(path).Skip(1), written);
            Assert.Empty(TxScript.SyntaxError_Open);
            // A single &BAPI: line must come back as a BapiCommand whose ToString reproduces the
            // line unchanged.
            ShuttleCommand bapi = ShuttleCommand.GetCommandObject("&BAPI:H4sIAAAAAAAEAAMAAAAAAAAAAAA=", 1, 0, 0);
            Assert.Equal("&BAPI:H4sIAAAAAAAEAAMAAAAAAAAAAAA=", Assert.IsType<BapiCommand>(bapi).ToString());
        }

        [Fact]
        public void UnknownLinesBecomeTextRowsAndStopTheRun()
        {
            string folder = ScriptFileTests.NewFolder();
            string path = Path.Combine(folder, "Orders.TxR");
            // Appends a valid field mapping and then two lines that match no command.
            File.WriteAllText(path, File.ReadAllText(ScriptFileTests.Data("Orders.TxR")) + Field("A") + "#TXVA03\r\nXYZ\r\n");
            Books.Orders(Path.Combine(folder, "Orders.xls"));
            TxScript script = ScriptFileTests.Open(path);
            script.runOptions = new TxScript.RunOptions();

            // The first TextRow is skipped; the last two are the appended lines, kept verbatim.
            Assert.Equal(new[] { "#TXVA03", "XYZ" }, script.CommandList.OfType<TextRow>().Select(t => t.ToString()).Skip(1));
            Assert.Equal(2, TxScript.SyntaxError_Open.Count);   // "#TX" takes "+"; "X" is no operator
            Assert.False(script.PreRunChecks());
        }

        [Fact]
        public void SyntaxCheckPassesAGoodScriptAndReportsBrokenBlocksAndMappings()
        {
            string folder = ScriptFileTests.NewFolder();
            Books.Orders(Path.Combine(folder, "Orders.xls"));
            string good = Path.Combine(folder, "Orders.TxR");
            File.WriteAllText(good, File.ReadAllText(ScriptFileTests.Data("Orders.TxR")) + Field("A"));
            TxScript script = ScriptFileTests.Open(good);
            script.runOptions = new TxScript.RunOptions();

            // After a clean syntax check, PreRunChecks passes.
            script.CheckForSyntaxErrors(false);
            Assert.Empty(TxScript.SyntaxError);
            Assert.True(script.PreRunChecks());

            string broken = Path.Combine(folder, "Broken.TxR");
            File.WriteAllText(broken, File.ReadAllText(ScriptFileTests.Data("Orders.TxR")) + Field("A1:A2") + "+DoWhile A,1,2\r\n");
            // The same script object is reopened on the broken file, which replaces its commands.
            script.Open(broken, string.Empty);
            script.CheckForSyntaxErrors(false);
            Assert.Equal(2, TxScript.SyntaxError.Count);           // not a column; no +Loop for the +DoWhile
            Assert.False(script.PreRunChecks());

            File.WriteAllText(broken, File.ReadAllText(ScriptFileTests.Data("Orders.TxR")) + "+Loop\r\n");
            script.Open(broken, string.Empty);
            // The collection returned by CheckForSyntaxErrors stays empty while the static
            // SyntaxError list gets the error.
            Assert.Empty((ArrayList)script.CheckForSyntaxErrors(false));
            Assert.Single(TxScript.SyntaxError);                    // +Loop without +DoWhile
        }

        private static string Field(string column)
        {
            // Builds one screen-field block whose value is mapped through the text after "*Fv!".
            // Field("A") gives a valid column, and Field("A1:A2") gives the mapping the syntax
            // check rejects.
            return "+SPSAPMV45A\r\n+SN0102\r\n+FnVBAK-VBELN\r\n-FnSales document\r\n*Fv!" + column + "\r\n+FL0\r\n+FT\r\n+UT\r\n";
        }

        [Fact]
        public void RuleFilesShipBesideTheEngine()
        {
            // The test relies on constructing TxApp to fill
            // ApplicationOptions.Instance.ShuttleRule from the rule files; the TxApp object itself
            // is not kept.
            new TxApp(TxApp.Edition.transactionSHUTTLE);
            ShuttleRule rule = ApplicationOptions.Instance.ShuttleRule;

            Assert.True(rule.IsCommitCode("=BU"));
            Assert.False(rule.IsCommitCode("=ENT"));
            Assert.True(rule.IsError("00344"));
            Assert.True(rule.IsTcodeAvailableForBackUp("VA02"));
            // The lookup by transaction code matches the lower-case "va03".
            Assert.Equal("BUS2032", rule.GetDocumentUploadObjectForTCode("va03").ObjectName);
            // BapiRule.xml must sit in the folder of the engine assembly.
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(TxApp).Assembly.Location), "BapiRule.xml")));
        }
    }
}
