/*
 * Publishes scripts through the forms and query services as "publisher" and reads each WSDL back
 * over HTTP with basic credentials. WSDLParser checks the WSDL's operations and its input and
 * output elements. For the transaction script the test also checks the stored ServiceData columns,
 * then lists, fetches and deletes the service through the meta service. A script with its
 * data-file line removed must fail to publish and leave no row behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Talberen.WSDLParsingEngine;
using Xunit;

namespace BrineRio.Tests
{
    /// <summary>
    /// Publishing a script as a web service: the server sends it to the worker (ws.alwsp.rqq),
    /// which writes its WSDL; the service is then listed, handed out and deleted.
    /// </summary>
    [Collection("server")]
    public class PublishTests
    {
        readonly ServerSite site;

        public PublishTests(ServerSite site)
        {
            this.site = site;
            // The WSDL parser (System.Web.Services) turns Mono's configuration in this process
            // into the web's, which has no server section: the in-process tests' is read first.
            ServerFixture.Ensure();
        }

        static byte[] Script(bool broken = false)
        {
            // Orders.TxR is read from the test output directory, so it has to be copied there with
            // the build.
            string script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Orders.TxR"));
            // Without its data file line the script is not one the engine opens.
            return Encoding.UTF8.GetBytes(broken ? script.Replace("#F1Orders.xls\n", string.Empty) : script);
        }

        /// <summary>
        /// Publishes as the publishing client does: as a user, with the client's token.
        /// </summary>
        string Publish(string name, byte[] script)
        {
            // A factory is made for each call and aborted in finally, whether the publish succeeds
            // or throws.
            var factory = site.Client<ITransactionService>("formsservice.svc", "publisher");
            try
            {
                ITransactionService service = factory.CreateChannel();
                // The scope points OperationContext.Current at this channel, so the header added
                // next goes only with calls made inside it.
                using (new OperationContextScope((IContextChannel)service))
                {
                    // The token from TokenTests.Token goes in a custom header; without it a
                    // signed-in user gets IDS_InvalidToken, as HostedServerTests shows.
                    OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader("CustomeHeader", "http://WinshutleServer", new Header { Value = TokenTests.Token("TalberenTransaction") }));
                    // GenerateAsyncMethods is set here, and the WSDL checked later lists RunAsync
                    // and RunWithSAPCredsAsync.
                    return service.Publish(new TransactionPublishParameters
                    {
                        ServiceName = name, ServiceDescription = "Changes item quantities", TxRFile = script, CentralUrl = site.Finance,
                        SapSystem = "NSP", SapClient = "800", SapUser = "DEVELOPER", TxrScriptName = "Orders.TxR", GenerateAsyncMethods = true
                    });
                }
            }
            finally
            {
                factory.Abort();
            }
        }

        /// <summary>
        /// GetStringAsync throws on a status that is not a success, so a refused fetch fails the
        /// test before any parsing.
        /// </summary>
        async Task<XmlDocument> GetWsdl(string url)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("publisher:publisher-pass")));
                var wsdl = new XmlDocument();
                wsdl.LoadXml(await client.GetStringAsync(url));
                return wsdl;
            }
        }

        [Fact]
        public async Task APublishedTransactionScriptIsAServiceWhoseWsdlHasTheScriptsFieldsUntilItIsDeleted()
        {
            var meta = site.Client<IMetaService>("metaservice.svc", "publisher");
            try
            {
                string url = Publish("Change Orders", Script());
                // The space in the name shows up as "+" in the WSDL query string.
                Assert.Equal(site.Url + "formsservice.svc/?Change+Orders.wsdl", url);

                // The WSDL as the server hands it out: addressed to this server, with the script's
                // methods and its fields named after their descriptions, the loop's as rows.
                XmlDocument wsdl = await GetWsdl(url);
                // The address inside the WSDL equals the URL it was fetched from.
                Assert.Equal(url, wsdl.GetElementsByTagName("soap:address")[0].Attributes["location"].Value);
                var parser = new WSDLParser(wsdl, false);
                Assert.Equal(new[] { "Run", "RunWithSAPCreds", "RunAsync", "RunWithSAPCredsAsync", "GetRequestStatus" }, parser.GetWSDLOperations());
                var run = parser.ParseWSDL("Run");
                // "LineItems1" appears twice; the entry whose type is also LineItems1 is the
                // repeating one.
                Assert.Equal(new[] { "RunParameter", "Sales_document", "LineItems1", "LineItems1", "Order_quantity", "Validate" },
                    run.Where(e => e.ElementScope == InfopathElementScope.Input).Select(e => e.ElementName));
                Assert.True(run.Single(e => e.ElementName == "LineItems1" && e.ElementType == "LineItems1").IsRepeating);
                Assert.Equal(new[] { "RunResult", "Net_value", "LogField" },
                    run.Where(e => e.ElementScope == InfopathElementScope.Output).Select(e => e.ElementName));
                Assert.Contains(parser.ParseWSDL("RunWithSAPCreds"), e => e.ElementName == "SAPUser");

                // The row keeps the worker's renamed script, its field mapping, and no GUI.
                Assert.Equal("<mappings>\r\n  <mapping key=\"Sales_document\">VBAK-VBELN</mapping>\r\n  <mapping key=\"Order_quantity\">RV45A-KWMENG</mapping>\r\n</mappings>".Replace("\r\n", Environment.NewLine),
                    ServerSite.Execute("SELECT FieldMappings FROM ServiceData WHERE ServiceName = 'Change Orders'"));
                // The stored script is read as UTF-16 although it was published as UTF-8, and the
                // renamed field must appear in it.
                Assert.Contains("*Fv!Sales_document", Encoding.Unicode.GetString((byte[])ServerSite.Execute("SELECT ScriptBlob FROM ServiceData WHERE ServiceName = 'Change Orders'")));
                Assert.False((bool)ServerSite.Execute("SELECT GuiEnabled FROM ServiceData WHERE ServiceName = 'Change Orders'"));

                PublishedServiceData listed = Assert.Single(meta.CreateChannel().GetPublishedServices(site.Finance, ProductEnum.TRANSACTION, "publisher"));
                Assert.Equal(url, listed.ServiceUrl);
                Assert.Equal("Orders.TxR", listed.ScriptName);
                Assert.Equal("Change Orders", meta.CreateChannel().GetSpecificService(listed.ServiceId).ServiceName);

                // Deleting returns true while the service exists and false once nothing is left to
                // delete.
                Assert.True(meta.CreateChannel().DeletePublishedService("Change Orders", ProductEnum.TRANSACTION, "publisher"));
                Assert.Empty(meta.CreateChannel().GetPublishedServices(site.Finance, ProductEnum.TRANSACTION, "publisher"));
                Assert.False(meta.CreateChannel().DeletePublishedService("Change Orders", ProductEnum.TRANSACTION, "publisher"));
            }
            finally
            {
                meta.Abort();
                ServerSite.Execute("DELETE FROM ServiceData WHERE ServiceName = 'Change Orders'");
            }
        }

        [Fact]
        public void PublishingAScriptTheEngineCannotOpenGivesItsErrorAndNoService()
        {
            // The engine's own message comes back as the fault message.
            Assert.Equal("File is Corrupt. Please contact Support.", Assert.ThrowsAny<FaultException>(() => Publish("Broken Orders", Script(true))).Message);
            Assert.Equal(0L, ServerSite.Execute("SELECT COUNT(*) FROM ServiceData WHERE ServiceName = 'Broken Orders'"));
        }

        [Fact]
        public async Task APublishedQueryIsAServiceWhoseWsdlTakesTheRecordLimit()
        {
            var query = site.Client<IQueryService>("queryservice.svc", "publisher");
            try
            {
                // A one-byte query stream is accepted; unlike the transaction publish, no token
                // header is added.
                string url = query.CreateChannel().Publish(new QueryPublishParameters
                {
                    ServiceName = "Open Orders", QueryStream = new byte[] { 1 }, CentralSiteUrl = site.Finance, SapSystem = "NSP", SapClient = "800",
                    QueryScriptUrl = site.Finance + "/Scripts/OpenOrders.qsq", QueryScriptVersion = "1.0"
                });
                // The query publish gets its URL from the queryservice endpoint, with the same "+"
                // encoding for the space.
                Assert.Equal(site.Url + "queryservice.svc/?Open+Orders.wsdl", url);

                XmlDocument wsdl = await GetWsdl(url);
                Assert.Equal(url, wsdl.GetElementsByTagName("soap:address")[0].Attributes["location"].Value);
                var parser = new WSDLParser(wsdl, false);
                // Without async methods, only Run and RunWithSAPCreds are offered.
                Assert.Equal(new[] { "Run", "RunWithSAPCreds" }, parser.GetWSDLOperations());
                // This list is not filtered by scope, so it runs through the input elements and
                // then the output elements.
                Assert.Equal(new[] { "RunParameter", "QueryParameter", "RecordCount", "GetRecordsCountOnly", "RunResult", "LogField", "OutputData" },
                    parser.ParseWSDL("Run").Select(e => e.ElementName));
            }
            finally
            {
                query.Abort();
                // The service row is removed by its name even when an assert has failed.
                ServerSite.Execute("DELETE FROM ServiceData WHERE ServiceName = 'Open Orders'");
            }
        }
    }
}
