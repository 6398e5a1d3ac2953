/*
 * Runs the same push, read, overwrite and delete-by-service sequence against two IServerCache
 * implementations, the in-memory one and the one the started server hands out, which the
 * configuration tests show is the DatabaseCache. Each implementation then gets an entry pushed
 * with a zero-second lifetime, which must read back as null. The database test also counts table
 * rows around that read, so expiry is seen to remove the row.
 */
using BrineRio.ServerCache;
using Xunit;

namespace BrineRio.Tests
{
    public class CacheTests
    {
        /// <summary>
        /// Keys begin with a service name before the first bar; "ordersarchive" starts with
        /// "orders" but must survive the delete, so a delete matches the whole name and not a
        /// prefix.
        /// </summary>
        private static void PushGetAndDeleteByService(IServerCache cache)
        {
            cache.PushCache("orders|user1|500|abc", "<r>1</r>", 3600);
            cache.PushCache("orders|user2|500|abc", "<r>2</r>", 3600);
            cache.PushCache("ordersarchive|user1|500|abc", "<r>3</r>", 3600);

            Assert.Equal("<r>1</r>", cache.GetCache<string>("orders|user1|500|abc"));
            // A key that was never pushed reads back as null instead of throwing.
            Assert.Null(cache.GetCache<string>("orders|user3|500|abc"));

            // Pushing to a key that already exists replaces its value.
            cache.PushCache("orders|user1|500|abc", "<r>1b</r>", 3600);
            Assert.Equal("<r>1b</r>", cache.GetCache<string>("orders|user1|500|abc"));

            // Deleting a service drops all its keys, whatever their case, and no other service's.
            cache.DeleteCache("Orders");
            Assert.Null(cache.GetCache<string>("orders|user1|500|abc"));
            Assert.Null(cache.GetCache<string>("orders|user2|500|abc"));
            Assert.Equal("<r>3</r>", cache.GetCache<string>("ordersarchive|user1|500|abc"));
        }

        [Fact]
        public void MemoryCacheKeepsEntriesUntilTheyExpireOrTheirServiceIsDeleted()
        {
            var cache = new MemoryCache();
            PushGetAndDeleteByService(cache);

            // A lifetime of 0 seconds makes the entry already expired on its first read.
            cache.PushCache("stock|user1||abc", "<r/>", 0);
            Assert.Null(cache.GetCache<string>("stock|user1||abc"));
        }

        [Fact]
        public void DatabaseCacheKeepsEntriesUntilTheyExpireOrTheirServiceIsDeleted()
        {
            // Ensure sets up the shared server state that ServerInterface.ServerCache comes from.
            ServerFixture.Ensure();
            IServerCache cache = ServerInterface.ServerCache;
            PushGetAndDeleteByService(cache);

            // An expired row is not returned and is removed from the table.
            cache.PushCache("stock|user1||abc", "<r/>", 0);
            // The row exists before the read even with a zero lifetime, so the count of 0
            // afterwards shows that the read is what removed it.
            Assert.Equal(1, ServerFixture.Execute("SELECT COUNT(*) FROM ServerDbCache WHERE CacheKey = 'stock|user1||abc'"));
            Assert.Null(cache.GetCache<string>("stock|user1||abc"));
            Assert.Equal(0, ServerFixture.Execute("SELECT COUNT(*) FROM ServerDbCache WHERE CacheKey = 'stock|user1||abc'"));
        }
    }
}
