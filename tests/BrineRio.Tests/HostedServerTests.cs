/*
 * Drives the hosted server over HTTP, WCF channels and the local RabbitMQ broker. The ServerSite
 * passed into the constructor gives each test the base URL, the central site, the worker name and
 * channel factories for an endpoint path and optional user. Every test that opens factories aborts
 * them in a finally block, so a failed assert leaves no channel open. Data inserted straight into
 * ServiceData is deleted by its id in the same way.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using RabbitMQ.Client;
using Xunit;

namespace BrineRio.Tests
{
    /// <summary>
    /// xUnit fills the constructor's ServerSite from the "server" collection and does not run this
    /// class in parallel with other classes in that collection.
    /// </summary>
    [Collection("server")]
    public class HostedServerTests
    {
        readonly ServerSite site;

        public HostedServerTests(ServerSite site)
        {
            this.site = site;
        }

        [Fact]
        public void MetaServiceAnswersConnectionTestsPingAndItsVersion()
        {
            // The /basic endpoint is called without a user; the other factory signs in as
            // "publisher", one of the allowed identities.
            var anonymous = site.Client<IMetaService>("metaservice.svc/basic");
            var publisher = site.Client<IMetaService>("metaservice.svc", "publisher");
            try
            {
                Assert.True(anonymous.CreateChannel().TestConnection());
                // The expected version is read from the built assembly that holds MetaService, so
                // the test follows whatever version the build stamps on it.
                Assert.Equal(FileVersionInfo.GetVersionInfo(typeof(MetaService).Assembly.Location).ProductVersion, publisher.CreateChannel().GetServerVersion());
                // Ping returns nothing; the test passes if no fault is thrown.
                publisher.CreateChannel().Ping();
            }
            finally
            {
                // Abort closes at once without a graceful shutdown, and it does not throw when the
                // factory is already faulted.
                anonymous.Abort();
                publisher.Abort();
            }
        }

        [Fact]
        public void PingIsRefusedToAnonymousCallersAndToUsersNotAllowed()
        {
            var anonymous = site.Client<IMetaService>("metaservice.svc/basic");
            var jdoe = site.Client<IMetaService>("metaservice.svc", "jdoe");
            try
            {
                Assert.Contains("Anonymous calls are not allowed", Assert.ThrowsAny<FaultException>(() => anonymous.CreateChannel().Ping()).Message);
                // jdoe signs in successfully but is not in AllowedIdentities, and the fault
                // message names the user.
                Assert.Equal("User 'jdoe' is not an allowed identity on this server.", Assert.ThrowsAny<FaultException>(() => jdoe.CreateChannel().Ping()).Message);
            }
            finally
            {
                anonymous.Abort();
                jdoe.Abort();
            }
        }

        [Fact]
        public void PublishingIsRefusedToCallersNotAllowed()
        {
            var anonymous = site.Client<ITransactionService>("formsservice.svc");
            var jdoe = site.Client<ITransactionService>("formsservice.svc", "jdoe");
            // A one-byte script is enough because both calls must be refused before the script is
            // used.
            var parameters = new TransactionPublishParameters { ServiceName = "Orders", CentralUrl = site.Finance, TxRFile = new byte[1], SapSystem = "NSP", SapClient = "800" };
            try
            {
                // Without credentials the web server refuses; a signed-in user needs the publishing client's token.
                Assert.Contains("401", Assert.ThrowsAny<WebException>(() => anonymous.CreateChannel().Publish(parameters)).Message);
                Assert.Equal(ServerResources.ServerResources.IDS_InvalidToken, Assert.ThrowsAny<FaultException>(() => jdoe.CreateChannel().Publish(parameters)).Message);
            }
            finally
            {
                anonymous.Abort();
                jdoe.Abort();
            }
        }

        [Fact]
        public void PublishedServicesAreListedForTheirCentralSite()
        {
            var meta = site.Client<IMetaService>("metaservice.svc/basic");
            string id = Guid.NewGuid().ToString();
            try
            {
                // Precondition: nothing is published yet for the central site under this product,
                // so leftovers from another test would fail this assert.
                Assert.Empty(meta.CreateChannel().GetPublishedServices(site.Finance, ProductEnum.TRANSACTION, "publisher"));

                // The row is inserted directly with ServiceType 1, which is what puts it under
                // TRANSACTION and not QUERY. CentralUrl is stored lowercased while the lookup
                // passes site.Finance unchanged.
                ServerSite.Execute("INSERT INTO ServiceData (Id, ServiceName, ServiceDescription, ServiceUrl, CentralUrl, SapServer, SapClient, SapUser, CreatedTime, CreatedUser, ScriptUrl, ServiceType, ServiceStatus) " +
                    "VALUES (@p0, 'Orders', 'Creates orders', @p1, @p2, 'NSP', '800', 'DEVELOPER', @p3, 'publisher', 'Orders.TxR', 1, 1)",
                    id, site.Url + "formsservice.svc/?Orders.wsdl", site.Finance.ToLowerInvariant(), DateTime.Now);

                PublishedServiceData service = Assert.Single(meta.CreateChannel().GetPublishedServices(site.Finance, ProductEnum.TRANSACTION, "publisher"));
                Assert.Equal(new Guid(id), service.ServiceId);
                Assert.Equal("Orders", service.ServiceName);
                Assert.Equal(site.Url + "formsservice.svc/?Orders.wsdl", service.ServiceUrl);
                Assert.Equal(ProductEnum.TRANSACTION, service.ProductId);
                Assert.Equal("publisher", service.ServicePublisher);
                Assert.Equal("NSP", service.SapServer);
                // Another product's services are not listed.
                Assert.Empty(meta.CreateChannel().GetPublishedServices(site.Finance, ProductEnum.QUERY, "publisher"));
            }
            finally
            {
                meta.Abort();
                // The cleanup deletes by the generated id, so the row goes even when an assert has
                // failed.
                ServerSite.Execute("DELETE FROM ServiceData WHERE Id = @p0", id);
            }
        }

        [Fact]
        public void TheWorkerRegistersAndTheServerSubscribesForIt()
        {
            // WorkerManagedService stored the worker with the capability it serves, and handed it
            // the broker it is now consuming from; the server subscribed to the dead-letter queue.
            Assert.Equal(1L, ServerSite.Execute("SELECT COUNT(*) FROM WorkerCapabilities WHERE ConsumerName = @p0 AND CapabilityType = 'TXF4HELP'", site.WorkerName));
            // QueueDeclarePassive throws if a queue does not exist, so a missing queue fails the
            // test instead of being created. A consumer count above zero means someone is
            // consuming from it.
            using (IConnection connection = new ConnectionFactory { HostName = "localhost" }.CreateConnection())
            using (IModel channel = connection.CreateModel())
            {
                Assert.True(channel.QueueDeclarePassive("ws.txwsf.rqq").ConsumerCount > 0);
                Assert.True(channel.QueueDeclarePassive("ws.deadletter").ConsumerCount > 0);
            }
        }

        [Fact]
        public async Task ASoapRequestToAPublishedServiceGoesToItsRequestHandler()
        {
            // The SOAP 1.1 envelope is built by hand; its Run element's namespace, followed by the
            // name, is the SOAPAction value sent below.
            string envelope = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                "<Run xmlns=\"http://talberen.com/server/\"><RunParameter /></Run></s:Body></s:Envelope>";
            // The two-minute timeout leaves room for a slow first request to the hosted service.
            using (var client = new HttpClient { Timeout = TimeSpan.FromMinutes(2) })
            {
                // Basic credentials get the request past the web server so that it reaches the
                // service dispatch.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("jdoe:jdoe-pass")));
                var content = new StringContent(envelope, Encoding.UTF8, "text/xml");
                content.Headers.Add("SOAPAction", "\"http://talberen.com/server/Run\"");
                // The service name comes from the query string, and no ServiceData row exists for
                // "Missing".
                HttpResponseMessage response = await client.PostAsync(site.Url + "queryservice.svc/?Missing.wsdl", content);

                // SOAP 1.1 returns a fault with HTTP status 500.
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                // Matching from ":Server" leaves the faultcode's namespace prefix open.
                Assert.Contains(":Server</faultcode><faultstring xml:lang=\"\">Service 'Missing' does not exist.</faultstring>", await response.Content.ReadAsStringAsync());
            }
        }
    }
}
