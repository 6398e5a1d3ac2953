namespace BrineRio.ServerCache
{
    using System;
    using BrineRio.DataAccess.CacheInterface;
    using BrineRio.DataAccess.Repositories;

    /// <summary>
    /// Response cache in the ServerDbCache table of the database named by the "databaseCache"
    /// element of the configuration, so that it is shared and survives restarts.
    /// </summary>
    internal class DatabaseCache : IServerCache
    {
        private readonly CacheDataRepository repository = new CacheDataRepository();

        public DatabaseCache()
        {
            DatabaseCacheElement dbCache = ServerInterface.ServerConfiguration.ServerCacheConfiguration.DatabaseCache;
            CacheDataRepository.InitializeSessionFactory(dbCache.DatabaseType.ToString(), dbCache.ConnectionString);
        }

        public T GetCache<T>(string key)
        {
            ServerDbCache entry = this.repository.GetData(key);
            if (entry == null)
            {
                return default(T);
            }

            // The repository returns expired rows too; they are removed here.
            if (entry.CacheTimeout <= DateTime.Now)
            {
                this.repository.DeleteData(entry);
                return default(T);
            }

            return (T)Convert.ChangeType(entry.CacheData, typeof(T));
        }

        public void PushCache<T>(string key, T value, int timeout)
        {
            this.repository.Add(key, Convert.ToString(value), DateTime.Now.AddSeconds(timeout));
        }

        public void DeleteCache(string serviceName)
        {
            this.repository.DeleteData(serviceName);
        }
    }
}
