namespace BrineRio.ServerCache
{
    using System;
    using System.Linq;

    /// <summary>
    /// Response cache in the server process, on the framework's MemoryCache. Entries expire
    /// at an absolute time and are lost when the application restarts.
    /// </summary>
    internal class MemoryCache : IServerCache
    {
        private readonly System.Runtime.Caching.MemoryCache cache = new System.Runtime.Caching.MemoryCache("BrineRioServerCache");

        public T GetCache<T>(string key)
        {
            object value = this.cache.Get(key);
            return value == null ? default(T) : (T)value;
        }

        public void PushCache<T>(string key, T value, int timeout)
        {
            this.cache.Set(key, value, DateTimeOffset.Now.AddSeconds(timeout));
        }

        public void DeleteCache(string serviceName)
        {
            string prefix = serviceName.ToLowerInvariant() + "|";
            foreach (string key in this.cache.Select(x => x.Key).Where(x => x.StartsWith(prefix, StringComparison.Ordinal)).ToList())
            {
                this.cache.Remove(key);
            }
        }
    }
}
