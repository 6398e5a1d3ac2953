/*
 * Checks that the server's periodic cleanup removes a worker that is not connected to the broker.
 * The test inserts rows for a worker named gone-worker straight into the server's database and
 * waits for them to disappear. It then checks that the row of the worker ServerSite started,
 * registered under the machine name, is still there.
 */
using System.Threading;
using Xunit;

namespace BrineRio.Tests
{
    /// <summary>
    /// The server's minute timer drops the workers that have no connection to the broker (as its
    /// management API lists them) and keeps the connected one.
    /// </summary>
    [Collection("server")]
    public class WorkerManagementTests
    {
        readonly ServerSite site;

        public WorkerManagementTests(ServerSite site)
        {
            this.site = site;
        }

        [Fact]
        public void AWorkerThatDisconnectedIsRemovedByTheTimer()
        {
            ServerSite.Execute("INSERT INTO ConsumerInfo (ConsumerName) VALUES ('gone-worker')");
            ServerSite.Execute("INSERT INTO WorkerCapabilities (ConsumerName, CapabilityType) VALUES ('gone-worker', 'TXSERVICES')");
            try
            {
                // Polls for up to 150 seconds, one check per second, which covers more than two
                // runs of a minute timer. SQLite's COUNT comes back as a long, hence the cast and
                // the 0L and 1L below.
                for (int i = 0; i < 150 && (long)ServerSite.Execute("SELECT COUNT(*) FROM ConsumerInfo WHERE ConsumerName = 'gone-worker'") > 0; i++)
                    Thread.Sleep(1000);
                Assert.Equal(0L, ServerSite.Execute("SELECT COUNT(*) FROM ConsumerInfo WHERE ConsumerName = 'gone-worker'"));
                Assert.Equal(0L, ServerSite.Execute("SELECT COUNT(*) FROM WorkerCapabilities WHERE ConsumerName = 'gone-worker'"));
                Assert.Equal(1L, ServerSite.Execute("SELECT COUNT(*) FROM ConsumerInfo WHERE ConsumerName = @p0", site.WorkerName));
            }
            finally
            {
                // Deletes the rows in case the timer never ran, so they cannot affect later tests.
                ServerSite.Execute("DELETE FROM WorkerCapabilities WHERE ConsumerName = 'gone-worker'");
                ServerSite.Execute("DELETE FROM ConsumerInfo WHERE ConsumerName = 'gone-worker'");
            }
        }
    }
}
