/*
 * Tests the query service through the hosted server. Publish registers the Users script as a
 * service, and its result is the URL that the Run and RunAsync calls post raw SOAP to through
 * TransactionServiceTests.Soap. RunQuery and ExecuteQuery instead return a guid, and Result polls
 * CheckDataQueried with it until the answer stops being pending. The tests share the ServerSite of
 * the "server" collection and its database. Each test publishes before it runs anything, and
 * deletes its service and QueryRoiData rows in a finally block so that later tests start without
 * them.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using BrineRio.Common;
using Xunit;

namespace BrineRio.Tests
{
    /// <summary>
    /// Running queries: the server hands a published query service's request (ws.qywss.rqq) or a
    /// query auto-post (ws.qyaps.rqq) to the worker, whose query engine (the stand-in) reads the
    /// rows the script names from the SAP stand-in (USR01 of client 800: DEVELOPER and CLERK).
    /// </summary>
    [Collection("server")]
    public class QueryServiceTests
    {
        /// <summary>
        /// The requests and the parsed responses use the same service namespace, so Element lookups
        /// by Tns find the answer's elements; with a different namespace they would return null.
        /// </summary>
        static readonly XNamespace Tns = TransactionServiceTests.Tns;
        /// <summary>
        /// One script names table USR01 with fields BNAME and DATFM. Publishing and the direct runs
        /// both use it, which is why every test expects the same two users.
        /// </summary>
        static readonly byte[] Users = Encoding.UTF8.GetBytes("TABLE USR01\nFIELDS BNAME DATFM\n");
        readonly ServerSite site;

        /// <summary>
        /// xUnit builds a new instance for each test, so ServerFixture.Ensure runs before every
        /// test, not once per class.
        /// </summary>
        public QueryServiceTests(ServerSite site)
        {
            this.site = site;
            ServerFixture.Ensure();
        }

        /// <summary>
        /// Publishes as the publisher user with GenerateAsyncMethods set, which is why the
        /// published service also answers RunAsync and GetRequestStatus. The returned string is
        /// used as the service's SOAP endpoint.
        /// </summary>
        string Publish(string name)
        {
            var query = site.Client<IQueryService>("queryservice.svc", "publisher");
            try
            {
                return query.CreateChannel().Publish(new QueryPublishParameters
                {
                    ServiceName = name, QueryStream = Users, CentralSiteUrl = site.Finance, SapSystem = "NSP", SapClient = "800",
                    QueryScriptUrl = site.Finance + "/Scripts/Users.qsq", QueryScriptVersion = "1.0", GenerateAsyncMethods = true
                });
            }
            finally
            {
                // Abort releases the factory on both the success and the failure path; Close would
                // throw if the channel had faulted.
                query.Abort();
            }
        }

        /// <summary>
        /// The request body is named after the method, has an empty RunParameter and a
        /// QueryParameter with RecordCount 0. The tests still expect both rows back, so 0 does not
        /// cut the result down to zero rows.
        /// </summary>
        static XElement Run(string method) => new XElement(Tns + method, new XElement(Tns + "RunParameter"), new XElement(Tns + "QueryParameter", new XElement(Tns + "RecordCount", "0")));

        /// <summary>The users of a run's result (BNAME of each OutputData).</summary>
        static string[] Names(XElement runResult) => runResult.Elements(Tns + "OutputData").Select(row => row.Element(Tns + "BNAME").Value).ToArray();

        [Fact]
        public async Task RunReturnsTheScriptsRowsAndRunAsyncHandsThemToTheStatusRequest()
        {
            try
            {
                string url = Publish("Users");

                // Soap returns the body's single child element. RunResult holds one OutputData per
                // row plus the LogField.
                XElement result = (await TransactionServiceTests.Soap(url, "Run", Run("Run"))).Element(Tns + "RunResult");
                Assert.Equal(new[] { "DEVELOPER", "CLERK" }, Names(result));
                Assert.Equal("2 records read from USR01", result.Element(Tns + "LogField").Value);

                // RunAsync answers at once with only a session id; the rows come later through
                // GetRequestStatus.
                string session = (await TransactionServiceTests.Soap(url, "RunAsync", Run("RunAsync"))).Element(Tns + "SessionId").Value;
                XElement status = null;
                // Polls up to 60 times, one second apart, and stops at the first status other than
                // RequestPending. If the worker never finishes, status keeps the last pending
                // answer and the assertion below fails.
                for (int i = 0; i < 60; i++)
                {
                    status = await TransactionServiceTests.Soap(url, "GetRequestStatus", new XElement(Tns + "GetRequestStatus", new XElement(Tns + "SessionId", session)));
                    if (status.Element(Tns + "GetRequestStatusResult").Value != "RequestPending")
                        break;
                    Thread.Sleep(1000);
                }
                Assert.Equal("RequestCompleted", status.Element(Tns + "GetRequestStatusResult").Value);
                Assert.Equal(new[] { "DEVELOPER", "CLERK" }, Names(status.Element(Tns + "RunResult")));
            }
            finally
            {
                // Runs even when an assertion fails, so a rerun can publish "Users" again.
                ServerSite.Execute("DELETE FROM ServiceData WHERE ServiceName = 'Users'");
                ServerSite.Execute("DELETE FROM QueryRoiData");
            }
        }

        [Fact]
        public void RunQueryAndExecuteQueryGiveAGuidWhoseRowsCheckDataQueriedReturns()
        {
            var factory = site.Client<IQueryService>("queryservice.svc", "publisher");
            try
            {
                IQueryService service = factory.CreateChannel();
                QueryRunnerReturn all = Result(service, service.RunQuery(new QueryRunnerParameters { QueryScript = Users, QueryScriptUrl = "Users.qsq", SapConnectionString = AutoPostTests.Connection("Init1234") }));
                Assert.Equal(StatusCodes.OK, all.StatusCode);
                // DataSource is UTF-8 XML with no namespace: exactly one QueryResult, with one
                // ResultData per row.
                XElement rows = Assert.Single(XElement.Parse(Encoding.UTF8.GetString(all.DataSource)).Elements("QueryResult"));
                Assert.Equal(new[] { "DEVELOPER", "CLERK" }, rows.Elements("ResultData").Select(row => row.Element("BNAME").Value));
                // NumberOfRecords matches the two rows returned.
                Assert.Equal(2, all.RoiDetails.NumberOfRecords);

                // Each script takes its own record limit.
                QueryRunnerReturn first = Result(service, service.ExecuteQuery(new ExecuteQueryParameters
                {
                    SapConnectionString = AutoPostTests.Connection("Init1234"),
                    QueryScripts = new[] { new QueryScriptInfo { QueryScript = Users, QueryScriptName = "Users.qsq", MaxRecordsToExtract = 1 } }
                }));
                // MaxRecordsToExtract = 1 keeps only the first row, DEVELOPER. Descendants finds
                // BNAME at any depth.
                Assert.Equal(new[] { "DEVELOPER" }, XElement.Parse(Encoding.UTF8.GetString(first.DataSource)).Descendants("BNAME").Select(name => name.Value));

                // The caller's own SAP logon replaces the request's: a wrong password is SAP's refusal.
                QueryRunnerReturn refused = Result(service, service.ExecuteQueryWithSAPCreds(
                    new ExecuteQueryParameters { SapConnectionString = AutoPostTests.Connection("Init1234"), QueryScripts = new[] { new QueryScriptInfo { QueryScript = Users, QueryScriptName = "Users.qsq" } } },
                    AutoPostTests.Logon("wrong")));
                // The failed logon comes back as an Error status with the logon message, not as an
                // exception from the call.
                Assert.Equal(StatusCodes.Error, refused.StatusCode);
                Assert.Equal("Name or password is incorrect (repeat logon)", refused.ErrorMessage);
            }
            finally
            {
                factory.Abort();
            }
        }

        /// <summary>
        /// The cache is read behind the central site's licence check (CheckValidLicense), which the
        /// central stand-in always refuses: the second identical run takes the cache and meets the
        /// refusal, where the first went to the worker.
        /// </summary>
        [Fact]
        public async Task WithItsCacheEnabledASecondIdenticalRunIsAnsweredFromTheCache()
        {
            var meta = site.Client<IMetaService>("metaservice.svc", "publisher");
            try
            {
                string url = Publish("Cached Users");
                // Must follow Publish because it names that service. It turns caching on, with 120
                // as the third argument.
                Assert.True(meta.CreateChannel().UpdateCacheStatus("Cached Users", true, 120));

                // The first run goes to the worker and returns both users.
                Assert.Equal(new[] { "DEVELOPER", "CLERK" }, Names((await TransactionServiceTests.Soap(url, "Run", Run("Run"))).Element(Tns + "RunResult")));
                XElement cached = await TransactionServiceTests.Soap(url, "Run", Run("Run"));
                // The identical second run comes back as a SOAP Fault; faultstring has no
                // namespace, so it is looked up without Tns.
                Assert.Equal("Fault", cached.Name.LocalName);
                Assert.Equal(string.Format(ServerResources.ServerResources.IDS_InvalidCentralUser, "jdoe"), cached.Element("faultstring").Value);
            }
            finally
            {
                meta.Abort();
                ServerSite.Execute("DELETE FROM ServiceData WHERE ServiceName = 'Cached Users'");
                ServerSite.Execute("DELETE FROM QueryRoiData");
            }
        }

        /// <summary>
        /// Fails at once unless the service answered with a GUID. It then sleeps one second before
        /// each CheckDataQueried call, up to 90 calls, while the result is null or Pending. The
        /// last result is returned even if it is still Pending, so a timeout shows up in the
        /// caller's StatusCode assertion.
        /// </summary>
        static QueryRunnerReturn Result(IQueryService service, string guid)
        {
            Assert.True(Guid.TryParse(guid, out _));
            QueryRunnerReturn result = null;
            for (int i = 0; i < 90 && (result == null || result.StatusCode == StatusCodes.Pending); i++)
            {
                Thread.Sleep(1000);
                result = service.CheckDataQueried(guid);
            }
            return result;
        }
    }
}
