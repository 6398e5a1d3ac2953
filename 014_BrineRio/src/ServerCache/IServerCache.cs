namespace BrineRio.ServerCache
{
    /// <summary>
    /// Kinds of response cache the configuration can choose.
    /// </summary>
    internal enum ServerCacheTypes
    {
        MEMORY,
        DATABASE
    }

    /// <summary>
    /// Cache of service responses. Keys start with the lowercased service name and a '|', so
    /// DeleteCache(serviceName) drops every entry of that service. Timeouts are in seconds.
    /// </summary>
    internal interface IServerCache
    {
        /// <summary>
        /// Returns the cached value, or default(T) when the key is absent or has expired.
        /// </summary>
        T GetCache<T>(string key);

        void PushCache<T>(string key, T value, int timeout);

        void DeleteCache(string serviceName);
    }
}
