/*
 * Holds one cached string value under a string key, with an expiry time; its hash is the key's
 * hash, so a null CacheKey throws.
 */
using System;

namespace BrineRio.DataAccess.CacheInterface
{
    public class ServerDbCache
    {
        public virtual string CacheKey { get; set; }
        public virtual string CacheData { get; set; }
        public virtual DateTime CacheTimeout { get; set; }
        public override int GetHashCode()
        {
            return CacheKey.GetHashCode();
        }
    }
}
