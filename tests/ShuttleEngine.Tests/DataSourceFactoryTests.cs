/*
 * Checks which data source kinds DataSourceFactory.GetDataSourceObject hands out for each edition,
 * driven through the process-wide TxApp.ApplicationEdition static. The test builds a TxApp for the
 * full edition, then switches the static to each server edition and to Premium, and checks the
 * exception message or returned type for kinds 0 to 3. The finally block restores the full edition
 * so the tests that run after it start from the same state.
 */
using System;
using ShuttleEngine.DataSources;
using Xunit;

// The engine keeps its edition and options in process-wide statics, so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ShuttleEngine.Tests
{
    public class DataSourceFactoryTests
    {
        [Fact]
        public void ServerEditionsAreRefusedAccessXmlAndGoogleSources()
        {
            // The instance is discarded; the test relies only on the engine state the constructor
            // leaves behind.
            new TxApp(TxApp.Edition.transactionSHUTTLE);
            try
            {
                foreach (TxApp.Edition server in new[] { TxApp.Edition.ProServer, TxApp.Edition.Basic })
                {
                    TxApp.ApplicationEdition = server;
                    // For a refused kind the message is just the source's display name, so kind 1
                    // gives "Access".
                    Assert.Equal("Access", Assert.ThrowsAny<Exception>(() => DataSourceFactory.GetDataSourceObject(1, false, "Orders.TxR", null)).Message);
                    Assert.Equal("Native XML", Assert.ThrowsAny<Exception>(() => DataSourceFactory.GetDataSourceObject(2, false, "Orders.TxR", null)).Message);
                    Assert.Equal("Google SpreadSheet", Assert.ThrowsAny<Exception>(() => DataSourceFactory.GetDataSourceObject(3, false, "Orders.TxR", GoogleService.Instance)).Message);
                    // Kind 0 is not refused on server editions, and with useComObjectOnly true it
                    // still yields the SpreadsheetGear source.
                    Assert.IsType<SpreadSheetGear>(DataSourceFactory.GetDataSourceObject(0, true, "Orders.TxR", null));
                }

                TxApp.ApplicationEdition = TxApp.Edition.Premium;
                Assert.IsType<XmlForms>(DataSourceFactory.GetDataSourceObject(2, false, "Orders.TxR", null));
                // Under Premium, kind 3 gets past the edition check and fails on the null service
                // argument instead, so its message differs from the server case.
                Assert.Equal("Google service has not initialized.",
                    Assert.ThrowsAny<Exception>(() => DataSourceFactory.GetDataSourceObject(3, false, "Orders.TxR", null)).Message);
            }
            finally
            {
                TxApp.ApplicationEdition = TxApp.Edition.transactionSHUTTLE;
            }
        }
    }
}
