/*
 * Checks the configuration that ServerFixture.Ensure loads against the test config file, with
 * built-in defaults for settings the file leaves out. It also checks the objects the server builds
 * from it, such as the cache implementation that CacheTests uses through
 * ServerInterface.ServerCache.
 */
using BrineRio.ServerCache;
using Xunit;

namespace BrineRio.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void SectionIsReadFromTheConfigFileWithDefaultsForWhatIsLeftOut()
        {
            ServerFixture.Ensure();
            BrineRioConfiguration config = ServerInterface.ServerConfiguration;

            Assert.True(config.AllowedIdentities.Contains(@"DOMAIN\publisher"));
            Assert.True(config.AllowedIdentities.Contains(@"DOMAIN\admin"));
            // "DOMAIN\pub" is a prefix of an allowed name yet is refused, so identities match as
            // whole entries.
            Assert.False(config.AllowedIdentities.Contains(@"DOMAIN\pub"));
            Assert.True(config.IntegratedLogon.Value);
            Assert.False(config.IntegratedLogon.X509SSO);
            Assert.Equal(10, config.ExecutionSettings.TransactionTimeOut);
            Assert.Equal(20, config.ExecutionSettings.QueryTimeOut);
            Assert.Equal(5, config.ExecutionSettings.DelayBeforeCallback);
            Assert.True(config.ExecutionSettings.ValidateRequestSchema);
            // The hosts come back in the order in which they are listed in the file.
            Assert.Equal(new[] { "localhost", "queue2.local" }, config.ServerQueueConfiguration.QueueHosts.GetAllHosts());
            // The management port is kept as a string, not a number.
            Assert.Equal("15673", config.ServerQueueConfiguration.ManagementPort);
            Assert.Equal(90, config.ServerQueueConfiguration.SyncRequestTimeout);
            Assert.True(config.ServerCacheConfiguration.CacheEnabled);
            Assert.Equal(ServerCacheTypes.DATABASE, config.ServerCacheConfiguration.ServerCacheType);
            // The DATABASE cache type decides which IServerCache implementation the server
            // creates.
            Assert.IsType<DatabaseCache>(ServerInterface.ServerCache);

            // Left out of the file: counters off, so none are touched at start.
            Assert.False(config.EnablePerfCounters.Value);
            Assert.False(ServerInterface.PerfCountersInstalled);
            // These two settings are absent from the file, so their defaults are 0 and false.
            Assert.Equal(0, config.ExecutionSettings.DelayForCpuPerformance);
            Assert.False(config.ExecutionSettings.TransactionWFMTrace);
        }
    }
}
