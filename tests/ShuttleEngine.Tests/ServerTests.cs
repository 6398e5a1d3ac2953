/*
 * Checks the engine's server interface on SU3 scripts and on a fixture holding all commands: field
 * lists, mapped names, document uploads, the request's data source and a full server run. The
 * constructor sets the shared IsWebServiceCall option and Dispose clears it. xUnit builds a new
 * instance for each test, so every test runs with the option set. The server run takes the
 * workbook as bytes and hands back the resulting workbook as bytes in
 * AutoPostProperties.DataSourceFile.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using ShuttleEngine.AppOptions;
using ShuttleEngine.ShuttleFile;
using Talberen.Common.SapConnectorApi;
using Talberen.Common.SapConnectorApi.AutoLogon;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>The server's calls: field lists, the request's data source, mapped names, document uploads and the server run.</summary>
    public class ServerTests : IDisposable
    {
        /// <summary>The server's engine runs as a web-service call from its creation on.</summary>
        public ServerTests()
        {
            ApplicationOptions.Instance.IsWebServiceCall = true;
        }

        public void Dispose()
        {
            ApplicationOptions.Instance.IsWebServiceCall = false;
        }

        [Fact]
        public void TransactionFieldListsNameTheUploadedColumnsAndTheLogOutputs()
        {
            string folder = ScriptFileTests.NewFolder();
            TxScript script = ScriptFileTests.Open(RunTests.Script(folder, "+BI1", "4"));

            // lists[0] holds the uploaded columns and lists[1] the log outputs.
            ArrayList lists = script.ServerInterfaceObject.GetFieldListForTransaction();

            Assert.Equal(new[] { "A" }, ((ArrayList)lists[0]).Cast<FieldInfo>().Select(f => f.Name));
            Assert.Equal(new[] { "LogField" }, ((ArrayList)lists[1]).Cast<FieldInfo>().Select(f => f.Name));
            // Maps column A to its SAP field from the raw script bytes; bytes that are no script
            // give an empty result rather than an exception.
            Assert.Equal("USDEFAULTS-DATFM", script.ServerInterfaceObject.GetMappedFieldsNameInfo(File.ReadAllBytes(Path.Combine(folder, "Defaults.TxR")))["A"]);
            Assert.Empty(script.ServerInterfaceObject.GetMappedFieldsNameInfo(new byte[] { 1, 2, 3 }));
            // A script with no document upload gives null, not an empty list.
            Assert.Null(script.ServerInterfaceObject.GetDocumentUploadList());
        }

        [Fact]
        public void DocumentUploadListHoldsTheMappedObjectKeyFieldsAndTheFile()
        {
            TxScript script = ScriptFileTests.Open(ScriptFileTests.Data("AllCommands.TxR"));

            // The fixture's object key field is mapped to column A, and a FILE_BYTES entry carries
            // the file.
            Assert.Equal(new[] { "A", "FILE_BYTES" }, script.ServerInterfaceObject.GetDocumentUploadList().Select(f => f.Name));
        }

        [Fact]
        public void RequestXmlBecomesTheFormsDataSourceOfTheRun()
        {
            string folder = ScriptFileTests.NewFolder();
            TxScript script = ScriptFileTests.Open(RunTests.Script(folder, "+BI1", "4"));
            XmlDocument request = new XmlDocument();
            // The request gives column A the value 6 in the server namespace, which ns binds to
            // the tns prefix.
            request.LoadXml("<RunParameter xmlns=\"http://talberen.com/server/\"><A>6</A></RunParameter>");
            XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("tns", "http://talberen.com/server/");

            // CreateDataSource writes into the request document itself: one field element for each
            // mapped column, plus a LogField node.
            script.ServerInterfaceObject.CreateDataSource(request, ns);

            XmlElement field = (XmlElement)request.SelectSingleNode("//field[@mappedname='A']");
            Assert.Equal(new[] { "USDEFAULTS-DATFM", "upload", "6" }, new[] { field.GetAttribute("fieldname"), field.GetAttribute("fieldtype"), field.InnerText });
            Assert.NotNull(request.SelectSingleNode("//LogField"));
        }

        [Fact]
        public void ServerRunPostsTheSentWorkbookAndHandsItBackWithTheLog()
        {
            string folder = ScriptFileTests.NewFolder();
            string path = RunTests.Script(folder, "+BI1", "4", "9");
            string book = Path.Combine(folder, "Defaults.xls");
            TxScript script = ScriptFileTests.Open(path);
            BrineRioInterface server = script.ServerInterfaceObject;
            // The logon details are turned into a connection string that the server run uses.
            server.SAPConnectionString = new LogonDetailsForServer
            {
                SAPSystem = "NSP", ApplicatioServerHost = "localhost", SystemNumber = "00", SAPClient = "800", SAPUser = "DEVELOPER", SAPPassword = "Init1234"
            }.GetConnectionString();
            server.ObjRunOptions = new RunoptionsServer();
            // ObjScriptInfo names the script and sheet and carries the workbook as bytes, so the
            // run works on the copy that was sent.
            server.AutoPostProperties = new AutoPostServicePorperties
            {
                ObjScriptInfo = new[] { new TxScriptInfo { ScriptName = path, DataSourceName = book, SheetName = "Sheet1", DataSourceStream = File.ReadAllBytes(book) } }
            };
            script.RunServerScript();

            string result = Path.Combine(folder, "Result.xls");
            // The posted workbook comes back in DataSourceFile and is written to Result.xls so its
            // log column can be read.
            File.WriteAllBytes(result, server.AutoPostProperties.DataSourceFile);
            Assert.Equal(new[] { "Transaction SU3 processed", "Entry 9 does not exist in USDEFAULTS-DATFM (check entry)" }, RunTests.Column(result, 1, 2));
        }
    }
}
