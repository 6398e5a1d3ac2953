using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace BrineRio.Tests
{
    /// <summary>
    /// Running a published transaction service: the server hands the request to the worker
    /// (ws.txwss.rqq), whose engine runs the script (SU3, the user's date format from the
    /// request) against the SAP stand-in with the central site's SAP logon.
    /// </summary>
    [Collection("server")]
    public class TransactionServiceTests
    {
        internal static readonly XNamespace Tns = "http://talberen.com/server/";
        readonly ServerSite site;

        public TransactionServiceTests(ServerSite site)
        {
            this.site = site;
            ServerFixture.Ensure();
        }

        internal static byte[] Script() => File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DateFormat.TxR"));

        /// <summary>Publishes DateFormat.TxR (SAP logon of DEVELOPER on NSP 800) as the publishing client does; its URL.</summary>
        internal static string Publish(ServerSite site, string name)
        {
            var factory = site.Client<ITransactionService>("formsservice.svc", "publisher");
            try
            {
                ITransactionService service = factory.CreateChannel();
                using (new OperationContextScope((IContextChannel)service))
                {
                    OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader("CustomeHeader", "http://WinshutleServer", new Header { Value = TokenTests.Token("TalberenTransaction") }));
                    return service.Publish(new TransactionPublishParameters
                    {
                        ServiceName = name, ServiceDescription = "Sets the date format", TxRFile = Script(), CentralUrl = site.Finance,
                        SapSystem = "NSP", SapClient = "800", SapUser = "DEVELOPER", TxrScriptName = "DateFormat.TxR", GenerateAsyncMethods = true
                    });
                }
            }
            finally
            {
                factory.Abort();
            }
        }

        /// <summary>Posts a SOAP request as jdoe (a user of the central site); the body's first element.</summary>
        internal static async Task<XElement> Soap(string url, string action, XElement body)
        {
            using (var client = new HttpClient { Timeout = TimeSpan.FromMinutes(2) })
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("jdoe:jdoe-pass")));
                XNamespace s = "http://schemas.xmlsoap.org/soap/envelope/";
                var content = new StringContent(new XElement(s + "Envelope", new XElement(s + "Body", body)).ToString(), Encoding.UTF8, "text/xml");
                content.Headers.Add("SOAPAction", "\"" + Tns + action + "\"");
                HttpResponseMessage response = await client.PostAsync(url, content);
                return XDocument.Parse(await response.Content.ReadAsStringAsync()).Root.Element(s + "Body").Elements().Single();
            }
        }

        static XElement Run(string method, string dateFormat, params object[] more) =>
            new XElement(Tns + method, new XElement(Tns + "RunParameter", new XElement(Tns + "Date_format", dateFormat)), more);

        [Fact]
        public async Task RunPostsTheRequestsValueAndReturnsTheLogOfTheRun()
        {
            try
            {
                string url = Publish(site, "Date Format");

                XElement response = await Soap(url, "Run", Run("Run", "4"));
                Assert.Equal(Tns + "RunResponse", response.Name);
                Assert.Equal("Transaction SU3 processed", response.Element(Tns + "RunResult").Element(Tns + "LogField").Value);

                // The root may declare other prefixes before the service namespace.
                XElement prefixed = Run("Run", "4");
                prefixed.Add(new XAttribute(XNamespace.Xmlns + "x", "urn:other"), new XAttribute("xmlns", Tns.NamespaceName));
                response = await Soap(url, "Run", prefixed);
                Assert.Equal("Transaction SU3 processed", response.Element(Tns + "RunResult").Element(Tns + "LogField").Value);

                // A value SAP refuses is the run's error, in the log.
                response = await Soap(url, "Run", Run("Run", "9"));
                Assert.Equal("Err: Entry 9 does not exist in USDEFAULTS-DATFM (check entry)", response.Element(Tns + "RunResult").Element(Tns + "LogField").Value);

                // With the caller's own SAP logon: a wrong password is the worker's error, as the fault.
                response = await Soap(url, "RunWithSAPCreds", Run("RunWithSAPCreds", "4",
                    new XElement(Tns + "SAPCredentials", new XElement(Tns + "SAPUser", "DEVELOPER"), new XElement(Tns + "SAPPassword", "wrong"))));
                Assert.Equal("Fault", response.Name.LocalName);
            }
            finally
            {
                ServerSite.Execute("DELETE FROM ServiceData WHERE ServiceName = 'Date Format'");
            }
        }

        [Fact]
        public async Task RunAsyncGivesASessionWhoseStatusIsPendingUntilTheWorkerAnswers()
        {
            try
            {
                string url = Publish(site, "Date Format Later");

                // The asynchronous method with the caller's own SAP logon needs that logon.
                Assert.Equal("Fault", (await Soap(url, "RunWithSAPCredsAsync", Run("RunWithSAPCredsAsync", "4"))).Name.LocalName);

                string session = (await Soap(url, "RunAsync", Run("RunAsync", "4"))).Element(Tns + "SessionId").Value;
                XElement status = null;
                for (int i = 0; i < 60; i++)
                {
                    status = await Soap(url, "GetRequestStatus", new XElement(Tns + "GetRequestStatus", new XElement(Tns + "SessionId", session)));
                    if (status.Element(Tns + "GetRequestStatusResult").Value != "RequestPending")
                        break;
                    Thread.Sleep(1000);
                }
                Assert.Equal("RequestCompleted", status.Element(Tns + "GetRequestStatusResult").Value);
                Assert.Equal("Transaction SU3 processed", status.Element(Tns + "RunResult").Element(Tns + "LogField").Value);

                // A finished result is handed out once.
                Assert.Equal("Fault", (await Soap(url, "GetRequestStatus", new XElement(Tns + "GetRequestStatus", new XElement(Tns + "SessionId", session)))).Name.LocalName);
            }
            finally
            {
                ServerSite.Execute("DELETE FROM ServiceData WHERE ServiceName = 'Date Format Later'");
            }
        }
    }
}
