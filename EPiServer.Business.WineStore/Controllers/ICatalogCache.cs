/*
 * Cache contract: build a key from parts, read an entry, and insert an entry with a lifetime.
 */
namespace EPiServer.Business.WineStore.Controllers
{
    using System;

    public interface ICatalogCache
    {
        string CreateCacheKey(params string[] keys);

        object GetItem(string key);

        void Insert(string key, object dataToStore, System.TimeSpan cacheTimeSpan);
    }
}
