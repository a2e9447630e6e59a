/*
 * Keeps a short list of product codes the visitor has browsed in a cookie and turns those codes
 * back into catalog entries. Writes go through AddBrowseHistory, which reads the cookie, lets
 * HistoryManager add the code within a limit, and writes the result back. Reads parse the same
 * cookie and resolve each code through the catalog lookup delegate. Cookie and catalog access are
 * held as delegates, so other callers can supply their own.
 */
using System;
using System.Collections.Generic;
using EPiServer.Business.Commerce;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;

namespace EPiServer.Business.WineStore.Controllers
{
    public class RecentlyViewedController
    {
        private const int DefaultAddLimit = 4;
        private const int DefaultGetLimit = 3;
        private readonly Func<string, string> _getCookie;
        private readonly Func<string, CatalogEntryResponseGroup, Entry> _getCatalogEntry;
        private readonly Action<string, string> _setCookie;

        /// <summary>
        /// Binds the cookie helper and the current catalog context, so it needs a live
        /// CatalogContext at construction.
        /// </summary>
        public RecentlyViewedController()
            : this(CookieHelper.Get, CatalogContext.Current.GetCatalogEntry, CookieHelper.Set)
        {
        }

        public RecentlyViewedController(
            Func<string, string> getCookie,
            Func<string, CatalogEntryResponseGroup, Entry> getCatalogEntry,
            Action<string, string> setCookie)
        {
            _getCookie = getCookie;
            _getCatalogEntry = getCatalogEntry;
            _setCookie = setCookie;
        }

        private ICollection<string> GetCookies(string key, int limit)
        {
            var old = _getCookie(key);

            // A missing cookie is treated as an empty history rather than passed on as null.
            var manager = new HistoryManager(old ?? string.Empty, limit);

            return manager.StringList;
        }

        public void AddBrowseHistory(string code)
        {
            AddBrowseHistory("BrowseHistory", code, DefaultAddLimit);
        }

        public ICollection<Entry> GetBrowseHistory()
        {
            return GetBrowseHistory("BrowseHistory", DefaultGetLimit);
        }

        public ICollection<Entry> GetBrowseHistory(string ignoreCode)
        {
            // Reads with the add limit of 4 rather than 3, so that after dropping the current
            // product the other stored codes are still available.
            var list = GetCookies("BrowseHistory", DefaultAddLimit);
            // If the code is not in the history, it re-reads with the get limit of 3 instead.
            if (list.Contains(ignoreCode))
                list.Remove(ignoreCode);
            else
                list = GetCookies("BrowseHistory", DefaultGetLimit);

            return GetListEntry(list, DefaultGetLimit);
        }

        public void AddBrowseHistory(string key, string code, int limit)
        {
            if (string.IsNullOrEmpty(code))
                throw new ArgumentNullException("key");

            // Read-modify-write: the new cookie value is built from the old one, so it replaces
            // rather than appends.
            var old = _getCookie(key);

            var manager = new HistoryManager(old ?? string.Empty, limit);

            manager.AddHistory(code);

            var value = manager.History;

            _setCookie(key, value);
        }

        public ICollection<Entry> GetBrowseHistory(string key, int limit)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");
            var list = GetCookies(key, limit);

            return GetListEntry(list, limit);
        }

        private ICollection<Entry> GetListEntry(ICollection<string> values, int limit)
        {
            // The limit only sets the initial capacity; it does not cap how many entries are
            // added.
            ICollection<Entry> list = new List<Entry>(limit);
            foreach (var item in values)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    var entry = _getCatalogEntry(item, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Variations));
                    // Codes with no catalog entry are skipped, so the result can be shorter than
                    // the stored history.
                    if (entry != null)
                        list.Add(entry);
                }
            }

            return list;
        }
    }
}
