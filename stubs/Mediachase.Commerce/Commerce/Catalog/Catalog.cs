// Stand-in for the commerce host library (Mediachase.Commerce.Catalog): catalog system, context, cache and sale types.
using System;
using System.Web;
using System.Web.Caching;
using Mediachase.Commerce.Catalog.Dto;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Catalog.Search;
using Mediachase.MetaDataPlus;

namespace Mediachase.Commerce.Catalog
{
    /// <summary>Reads catalogs, nodes and entries; Get* return null when nothing matches.</summary>
    public interface ICatalogSystem
    {
        /// <summary>The catalogs of a site.</summary>
        CatalogDto GetCatalogDto(Guid siteId);

        /// <summary>One catalog by id.</summary>
        CatalogDto GetCatalogDto(int catalogId);

        Entry GetCatalogEntry(int catalogEntryId);
        Entry GetCatalogEntry(int catalogEntryId, CatalogEntryResponseGroup responseGroup);
        Entry GetCatalogEntry(string code);
        Entry GetCatalogEntry(string code, CatalogEntryResponseGroup responseGroup);

        CatalogEntryDto GetCatalogEntryDto(string code);
        CatalogEntryDto GetCatalogEntryDto(string code, CatalogEntryResponseGroup responseGroup);

        CatalogNode GetCatalogNode(int catalogNodeId);
        CatalogNode GetCatalogNode(int catalogNodeId, CatalogNodeResponseGroup responseGroup);
        CatalogNode GetCatalogNode(string code);

        CatalogNodeDto GetCatalogNodeDto(int catalogNodeId);

        CatalogNodeDto FindNodesDto(CatalogSearchParameters parameters, CatalogSearchOptions options, ref int totalRecords);
    }

    /// <summary>The stand-in's catalog system.</summary>
    internal class CatalogSystem : ICatalogSystem
    {
        public CatalogDto GetCatalogDto(Guid siteId) { throw new NotImplementedException(); }
        public CatalogDto GetCatalogDto(int catalogId) { throw new NotImplementedException(); }
        public Entry GetCatalogEntry(int catalogEntryId) { throw new NotImplementedException(); }
        public Entry GetCatalogEntry(int catalogEntryId, CatalogEntryResponseGroup responseGroup) { throw new NotImplementedException(); }
        public Entry GetCatalogEntry(string code) { throw new NotImplementedException(); }
        public Entry GetCatalogEntry(string code, CatalogEntryResponseGroup responseGroup) { throw new NotImplementedException(); }
        public CatalogEntryDto GetCatalogEntryDto(string code) { throw new NotImplementedException(); }
        public CatalogEntryDto GetCatalogEntryDto(string code, CatalogEntryResponseGroup responseGroup) { throw new NotImplementedException(); }
        public CatalogNode GetCatalogNode(int catalogNodeId) { throw new NotImplementedException(); }
        public CatalogNode GetCatalogNode(int catalogNodeId, CatalogNodeResponseGroup responseGroup) { throw new NotImplementedException(); }
        public CatalogNode GetCatalogNode(string code) { throw new NotImplementedException(); }
        public CatalogNodeDto GetCatalogNodeDto(int catalogNodeId) { throw new NotImplementedException(); }
        public CatalogNodeDto FindNodesDto(CatalogSearchParameters parameters, CatalogSearchOptions options, ref int totalRecords) { throw new NotImplementedException(); }
    }

    public static class CatalogContext
    {
        private static readonly ICatalogSystem _current = new CatalogSystem();

        public static ICatalogSystem Current
        {
            get { return _current; }
        }

        public static MetaDataContext MetaDataContext
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
    }

    /// <summary>Cache of catalog data (kept in the ASP.NET runtime cache).</summary>
    public static class CatalogCache
    {
        private const string Prefix = "catalog-cache:";

        public static string CreateCacheKey(string[] keys)
        {
            return string.Join("-", keys ?? new string[0]);
        }

        public static object Get(string key)
        {
            return HttpRuntime.Cache.Get(Prefix + key);
        }

        public static void Insert(string key, object value, TimeSpan timeout)
        {
            if (value == null)
            {
                Remove(key);
                return;
            }
            HttpRuntime.Cache.Insert(Prefix + key, value, null, DateTime.UtcNow.Add(timeout), Cache.NoSlidingExpiration);
        }

        public static void Remove(string key)
        {
            HttpRuntime.Cache.Remove(Prefix + key);
        }
    }

    public class SaleType
    {
        public enum TypeKey
        {
            AllCustomers,
            Customer,
            CustomerPriceGroup
        }
    }
}

namespace Mediachase.Commerce.Catalog.Search
{
    public class CatalogSearchOptions
    {
        public bool CacheResults { get; set; }
        public bool ReturnTotalCount { get; set; }
    }

    public class CatalogSearchParameters
    {
        /// <summary>Codes of the nodes to search in.</summary>
        public System.Collections.Specialized.StringCollection CatalogNodes { get; } = new System.Collections.Specialized.StringCollection();
    }
}

namespace Mediachase.Commerce.Catalog.Managers
{
    /// <summary>Which parts of an entry are loaded.</summary>
    public class CatalogEntryResponseGroup
    {
        [Flags]
        public enum ResponseGroup
        {
            CatalogEntryInfo = 1,
            Variations = 2,
            Assets = 4,
            Associations = 8,
            Nodes = 16,
            CatalogEntryFull = CatalogEntryInfo | Variations | Assets | Associations | Nodes
        }

        public CatalogEntryResponseGroup(ResponseGroup responseGroups)
        {
            ResponseGroups = responseGroups;
        }

        public ResponseGroup ResponseGroups { get; }
    }

    /// <summary>Which parts of a node are loaded.</summary>
    public class CatalogNodeResponseGroup
    {
        [Flags]
        public enum ResponseGroup
        {
            ItemAttributes = 1
        }

        public CatalogNodeResponseGroup(ResponseGroup responseGroups)
        {
            ResponseGroups = responseGroups;
        }

        public ResponseGroup ResponseGroups { get; }

        public string CacheKey => ((int)ResponseGroups).ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static class CatalogTaxManager
    {
        public static string GetTaxCategoryNameById(int taxCategoryId)
        {
            throw new NotImplementedException();
        }
    }

    public static class CurrencyManager
    {
        public static CurrencyDto GetCurrencyDto()
        {
            throw new NotImplementedException();
        }
    }
}
