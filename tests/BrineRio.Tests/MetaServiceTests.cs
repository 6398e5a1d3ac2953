/*
 * Publishes a transaction script and runs it over SOAP through TransactionServiceTests' helpers,
 * so that the server stores an ROI row. The test then pulls that row through GetROIData under one
 * session id and deletes it through DeleteRoiData with the same id. A second test inserts a query
 * service row directly and changes its caching through UpdateCacheStatus, reading the stored
 * columns back with SQL after each call.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace BrineRio.Tests
{
    /// <summary>
    /// The meta service's reporting and cache jobs: the ROI rows a transaction run leaves on the
    /// server, handed out to a reporting session and deleted with it; a query service's cache status.
    /// </summary>
    [Collection("server")]
    public class MetaServiceTests
    {
        readonly ServerSite site;

        public MetaServiceTests(ServerSite site)
        {
            this.site = site;
            // Ensure runs for every test instance, so it has to be safe to call repeatedly.
            ServerFixture.Ensure();
        }

        [Fact]
        public async Task ARunsRoiRowIsHandedOutToOneReportingSessionAndDeletedWithIt()
        {
            var meta = site.Client<IMetaService>("metaservice.svc", "publisher");
            try
            {
                // Both ROI tables are emptied first, so the single-row assert sees only the row
                // from this run.
                ServerSite.Execute("DELETE FROM TransactionRoiData");
                ServerSite.Execute("DELETE FROM QueryRoiData");
                // Publish returns the service's WSDL URL, and the Soap call posts a Run with
                // Date_format set to "4".
                string url = TransactionServiceTests.Publish(site, "Date Format Roi");
                await TransactionServiceTests.Soap(url, "Run", new XElement(TransactionServiceTests.Tns + "Run",
                    new XElement(TransactionServiceTests.Tns + "RunParameter", new XElement(TransactionServiceTests.Tns + "Date_format", "4"))));

                // A fresh session id; the rows handed out are tied to it, and the later delete
                // uses the same id.
                Guid session = Guid.NewGuid();
                // At most 10 rows are asked for; the reply is an XML string with one child element
                // per row.
                XElement row = Assert.Single(XDocument.Parse(meta.CreateChannel().GetROIData(10, ProductEnum.TRANSACTION, session)).Root.Elements());
                Assert.Equal("SU3", row.Element("SAPTCode").Value);
                Assert.Equal("NSP", row.Element("SAPSystem").Value);
                Assert.Equal("1", row.Element("RecordsUploaded").Value);
                Assert.Equal("0", row.Element("RunErrors").Value);

                // Rows handed out are not handed out again; another product has none.
                Assert.Empty(XDocument.Parse(meta.CreateChannel().GetROIData(10, ProductEnum.TRANSACTION, Guid.NewGuid())).Root.Elements());
                Assert.Empty(XDocument.Parse(meta.CreateChannel().GetROIData(10, ProductEnum.QUERY, Guid.NewGuid())).Root.Elements());
                // A row count of 0 is rejected with a fault instead of returning an empty list.
                Assert.Equal(ServerResources.ServerResources.IDS_InvalidGetRoiDataParameters,
                    Assert.ThrowsAny<FaultException>(() => meta.CreateChannel().GetROIData(0, ProductEnum.TRANSACTION, session)).Message);

                meta.CreateChannel().DeleteRoiData(ProductEnum.TRANSACTION, session);
                // After the delete by session the table is empty, so the handed-out row is gone.
                Assert.Equal(0L, ServerSite.Execute("SELECT COUNT(*) FROM TransactionRoiData"));
            }
            finally
            {
                meta.Abort();
                // The published service's id is never read here, so it is cleaned up by its name.
                ServerSite.Execute("DELETE FROM ServiceData WHERE ServiceName = 'Date Format Roi'");
            }
        }

        [Fact]
        public void UpdateCacheStatusSetsAQueryServicesCacheWithATimeoutOfAMinuteOrMore()
        {
            var meta = site.Client<IMetaService>("metaservice.svc", "publisher");
            string id = Guid.NewGuid().ToString();
            try
            {
                // ServiceType 2 with a .qsq script makes this row a query service for
                // UpdateCacheStatus.
                ServerSite.Execute("INSERT INTO ServiceData (Id, ServiceName, ServiceUrl, CentralUrl, SapServer, SapClient, CreatedTime, CreatedUser, ScriptUrl, ServiceType, ServiceStatus) " +
                    "VALUES (@p0, 'Stock', @p1, @p2, 'NSP', '800', @p3, 'publisher', 'Stock.qsq', 2, 1)",
                    id, site.Url + "queryservice.svc/?Stock.wsdl", site.Finance.ToLowerInvariant(), DateTime.Now);
                // The SQL joins the flag and the timeout with "/", so one string such as "1/120"
                // holds both.
                Func<string> cache = () => ServerSite.Execute("SELECT EnableCache || '/' || CacheTimeout FROM ServiceData WHERE Id = @p0", id).ToString();

                Assert.True(meta.CreateChannel().UpdateCacheStatus("Stock", true, 120));
                Assert.Equal("1/120", cache());
                // A timeout of 30 is rejected, and the stored value stays "1/120"; only 30 and 120
                // are tried here.
                Assert.Equal(ServerResources.ServerResources.IDS_InvalidCacheTimeout,
                    Assert.ThrowsAny<FaultException>(() => meta.CreateChannel().UpdateCacheStatus("Stock", true, 30)).Message);
                Assert.Equal("1/120", cache());

                // Disabling clears the timeout; a service that is no query service is not found.
                Assert.True(meta.CreateChannel().UpdateCacheStatus("Stock", false, 500));
                // Disabling stores a timeout of 0 whatever timeout was passed, here 500.
                Assert.Equal("0/0", cache());
                // An unknown name returns false rather than a fault.
                Assert.False(meta.CreateChannel().UpdateCacheStatus("Missing", true, 120));
            }
            finally
            {
                meta.Abort();
                // History rows that reference the service's id are deleted before the service row
                // itself.
                ServerSite.Execute("DELETE FROM ServiceDataHistory WHERE ServiceId = @p0", id);
                ServerSite.Execute("DELETE FROM ServiceData WHERE Id = @p0", id);
            }
        }
    }
}
