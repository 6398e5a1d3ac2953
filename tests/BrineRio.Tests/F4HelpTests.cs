/*
 * Checks the value help of a published service's input. The test publishes a service, fetches the
 * values of its Date_format field in two chunks of four, and expects a fault for chunk number 0.
 */
using System.Linq;
using System.ServiceModel;
using Xunit;

namespace BrineRio.Tests
{
    /// <summary>
    /// The values an input of a published service takes: the worker (ws.txwsf.rqq) looks up the
    /// script's SAP field of the input and asks the SAP stand-in for its values, chunk by chunk.
    /// </summary>
    [Collection("server")]
    public class F4HelpTests
    {
        readonly ServerSite site;

        public F4HelpTests(ServerSite site)
        {
            this.site = site;
            // Ensure has an empty body. Calling it only runs ServerFixture's static constructor,
            // so the cache database is built before the test's first request.
            ServerFixture.Ensure();
        }

        [Fact]
        public void GetF4HelpGivesTheValuesOfTheInputsSapFieldInChunks()
        {
            var factory = site.Client<ITransactionService>("formsservice.svc", "jdoe");
            try
            {
                string url = TransactionServiceTests.Publish(site, "Date Format Help");
                ITransactionService service = factory.CreateChannel();

                // Chunk numbers start at 1. With six values in all, chunk 1 of size 4 holds values
                // 1 to 4, and chunk 2 holds only the remaining two, 5 and 6.
                F4HelpResult[] first = service.GetF4Help(new F4HelpSearchParams { ServiceUrl = url, SAPFieldName = "Date_format", SearchTerm = "*", ChunkNumber = 1, ChunkSize = 4 });
                F4HelpResult[] second = service.GetF4Help(new F4HelpSearchParams { ServiceUrl = url, SAPFieldName = "Date_format", SearchTerm = "*", ChunkNumber = 2, ChunkSize = 4 });
                Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, first.Concat(second).Select(r => r.Value));
                Assert.Equal("YYYY-MM-DD", second.Last().Description);

                // Besides chunk 0, this request also leaves SearchTerm unset. The fault message is
                // matched only by its start.
                Assert.StartsWith("Invalid value help parameters", Assert.ThrowsAny<FaultException>(() => service.GetF4Help(new F4HelpSearchParams { ServiceUrl = url, SAPFieldName = "Date_format", ChunkNumber = 0, ChunkSize = 4 })).Message);
            }
            finally
            {
                factory.Abort();
                // Deleting the ServiceData row takes the published service out of the shared
                // server database even when an assertion has failed.
                ServerSite.Execute("DELETE FROM ServiceData WHERE ServiceName = 'Date Format Help'");
            }
        }
    }
}
