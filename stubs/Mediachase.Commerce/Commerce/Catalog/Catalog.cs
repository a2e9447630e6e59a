// Stand-in for the commerce host library (Mediachase.Commerce.Catalog): catalog system, context, cache and sale types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Caching;
using Mediachase.Commerce.Catalog.Dto;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Catalog.Search;
using Mediachase.Commerce.Shared;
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

    /// <summary>The stand-in's catalog system over <see cref="CatalogStore"/>; every entry is loaded in full, whatever the response group.</summary>
    internal class CatalogSystem : ICatalogSystem
    {
        public CatalogDto GetCatalogDto(Guid siteId)
        {
            return CatalogObjects.CatalogDto(CatalogStore.Current.Catalogs.Where(c => c.SiteId == siteId));
        }

        public CatalogDto GetCatalogDto(int catalogId)
        {
            return CatalogObjects.CatalogDto(CatalogStore.Current.Catalogs.Where(c => c.Id == catalogId));
        }

        public Entry GetCatalogEntry(int catalogEntryId)
        {
            var store = CatalogStore.Current;
            return CatalogObjects.Entry(store, store.FindEntry(catalogEntryId), true);
        }

        public Entry GetCatalogEntry(int catalogEntryId, CatalogEntryResponseGroup responseGroup)
        {
            return GetCatalogEntry(catalogEntryId);
        }

        public Entry GetCatalogEntry(string code)
        {
            var store = CatalogStore.Current;
            return CatalogObjects.Entry(store, store.FindEntry(code), true);
        }

        public Entry GetCatalogEntry(string code, CatalogEntryResponseGroup responseGroup)
        {
            return GetCatalogEntry(code);
        }

        public CatalogEntryDto GetCatalogEntryDto(string code)
        {
            return CatalogObjects.EntryDto(CatalogStore.Current.FindEntry(code));
        }

        public CatalogEntryDto GetCatalogEntryDto(string code, CatalogEntryResponseGroup responseGroup)
        {
            return GetCatalogEntryDto(code);
        }

        public CatalogNode GetCatalogNode(int catalogNodeId)
        {
            return CatalogObjects.Node(CatalogStore.Current.FindNode(catalogNodeId));
        }

        public CatalogNode GetCatalogNode(int catalogNodeId, CatalogNodeResponseGroup responseGroup)
        {
            return GetCatalogNode(catalogNodeId);
        }

        public CatalogNode GetCatalogNode(string code)
        {
            return CatalogObjects.Node(CatalogStore.Current.FindNode(code));
        }

        public CatalogNodeDto GetCatalogNodeDto(int catalogNodeId)
        {
            return CatalogObjects.NodeDto(CatalogStore.Current.Nodes.Where(n => n.Id == catalogNodeId));
        }

        /// <summary>The nodes whose codes are listed in the parameters; the total is their number.</summary>
        public CatalogNodeDto FindNodesDto(CatalogSearchParameters parameters, CatalogSearchOptions options, ref int totalRecords)
        {
            // The options argument is ignored, so there is none of the paging or result caching
            // that the commerce library's search options control. Every node whose code is listed
            // is returned, with codes matched case-insensitively.
            var codes = parameters == null ? new string[0] : parameters.CatalogNodes.Cast<string>().ToArray();
            var dto = CatalogObjects.NodeDto(CatalogStore.Current.Nodes.Where(n => codes.Contains(n.Code, StringComparer.OrdinalIgnoreCase)));
            totalRecords = dto.CatalogNode.Count;
            return dto;
        }
    }

    /// <summary>Builds the catalog's objects and DataSets from the store's records.</summary>
    internal static class CatalogObjects
    {
        /// <summary>The entry with all its parts (associated entries without their own associations); null for no record.</summary>
        public static Entry Entry(CatalogStore store, EntryRecord record, bool withAssociations)
        {
            if (record == null)
            {
                return null;
            }
            var currency = CurrentCurrency();
            var entry = new Entry
            {
                CatalogEntryId = record.Id,
                ID = record.Code,
                Name = record.Name,
                EntryType = record.EntryType,
                MetaClassId = record.MetaClassId,
                IsActive = record.IsActive,
                StartDate = record.StartDate,
                EndDate = record.EndDate,
                ItemAttributes = new ItemAttributes
                {
                    Attribute = Attributes(record.Meta),
                    Images = new Images { Image = new Image[0] },
                    MinQuantity = record.Variation == null ? 0m : record.Variation.MinQuantity,
                    MaxQuantity = record.MaxQuantity,
                    ListPrice = record.Variation == null ? null : Price(record.Variation.ListPrice, record.Variation.Currency, currency)
                },
                SalePrices = record.SalePrices.Count == 0 ? null : new SalePrices
                {
                    SalePrice = record.SalePrices.Select(s => new SalePrice
                    {
                        SaleType = s.SaleType,
                        SaleCode = s.SaleCode,
                        StartDate = s.StartDate,
                        EndDate = s.EndDate,
                        UnitPrice = Price(s.UnitPrice, s.Currency, s.Currency)
                    }).ToArray()
                },
                Assets = record.Assets.Select(a => new ItemAsset { AssetKey = a.Key, AssetType = a.AssetType, GroupName = a.GroupName, SortOrder = a.SortOrder }).ToArray(),
                Nodes = new Nodes { CatalogNode = record.NodeCodes.Select(store.FindNode).Where(n => n != null).Select(Node).ToArray() }
            };
            entry.Associations = !withAssociations ? new Association[0] : record.Associations
                .GroupBy(a => a.Name)
                .Select(g => new Association
                {
                    Name = g.Key,
                    EntryAssociations = new EntryAssociations
                    {
                        Association = g.Select(a => new EntryAssociation { Entry = Entry(store, store.FindEntry(a.EntryCode), false), SortOrder = a.SortOrder })
                            .Where(a => a.Entry != null).ToArray()
                    }
                }).ToArray();
            return entry;
        }

        public static CatalogNode Node(NodeRecord record)
        {
            if (record == null)
            {
                return null;
            }
            return new CatalogNode
            {
                CatalogNodeId = record.Id,
                CatalogId = record.CatalogId,
                ParentNodeId = record.ParentNodeId,
                ID = record.Code,
                Name = record.Name,
                ItemAttributes = new ItemAttributes
                {
                    Attribute = Attributes(record.Meta),
                    Images = new Images { Image = record.Images.Select(i => new Image { Url = AppRelative(i.Url), ThumbnailUrl = AppRelative(i.ThumbnailUrl) }).ToArray() }
                }
            };
        }

        /// <summary>The entry's row, its SEO rows and its variation row; no rows for no record.</summary>
        public static CatalogEntryDto EntryDto(EntryRecord record)
        {
            var dto = new CatalogEntryDto();
            if (record != null)
            {
                var row = (CatalogEntryDto.CatalogEntryRow)dto.CatalogEntry.NewRow();
                row.CatalogEntryId = record.Id;
                row.CatalogId = record.CatalogId;
                row.Code = record.Code;
                row.Name = record.Name;
                row.ClassTypeId = record.EntryType;
                row.MetaClassId = record.MetaClassId;
                row.TemplateName = record.TemplateName;
                row.IsActive = record.IsActive;
                row.StartDate = record.StartDate;
                row.EndDate = record.EndDate;
                dto.CatalogEntry.Rows.Add(row);
                foreach (var seo in record.Seo)
                {
                    var seoRow = (CatalogEntryDto.CatalogItemSeoRow)dto.CatalogItemSeo.NewRow();
                    seoRow.CatalogEntryId = record.Id;
                    seoRow.LanguageCode = seo.LanguageCode;
                    seoRow.Uri = seo.Uri;
                    seoRow.Title = seo.Title;
                    seoRow.Description = seo.Description;
                    seoRow.Keywords = seo.Keywords;
                    dto.CatalogItemSeo.Rows.Add(seoRow);
                }
                if (record.Variation != null)
                {
                    var variationRow = (CatalogEntryDto.VariationRow)dto.Variation.NewRow();
                    variationRow.CatalogEntryId = record.Id;
                    variationRow.ListPrice = record.Variation.ListPrice;
                    variationRow.TaxCategoryId = record.Variation.TaxCategoryId;
                    variationRow.MinQuantity = record.Variation.MinQuantity;
                    variationRow.MaxQuantity = record.MaxQuantity;
                    dto.Variation.Rows.Add(variationRow);
                }
            }
            dto.AcceptChanges();
            return dto;
        }

        public static CatalogNodeDto NodeDto(IEnumerable<NodeRecord> records)
        {
            var dto = new CatalogNodeDto();
            foreach (var record in records)
            {
                var row = (CatalogNodeDto.CatalogNodeRow)dto.CatalogNode.NewRow();
                row.CatalogNodeId = record.Id;
                row.CatalogId = record.CatalogId;
                row.ParentNodeId = record.ParentNodeId;
                row.Code = record.Code;
                row.Name = record.Name;
                row.MetaClassId = record.MetaClassId;
                row.IsActive = record.IsActive;
                dto.CatalogNode.Rows.Add(row);
            }
            dto.AcceptChanges();
            return dto;
        }

        public static CatalogDto CatalogDto(IEnumerable<CatalogRecord> records)
        {
            var dto = new CatalogDto();
            foreach (var record in records)
            {
                var row = (CatalogDto.CatalogRow)dto.Catalog.NewRow();
                row.CatalogId = record.Id;
                row.Name = record.Name;
                row.StartDate = record.StartDate;
                row.EndDate = record.EndDate;
                row.IsActive = record.IsActive;
                dto.Catalog.Rows.Add(row);
            }
            dto.AcceptChanges();
            return dto;
        }

        /// <summary>The visitor's currency.</summary>
        public static string CurrentCurrency()
        {
            return Website.SiteContext.Current.CurrencyCode;
        }

        /// <summary>An amount in <paramref name="fromCurrency"/> as a price in <paramref name="toCurrency"/> (kept as it is when there is no rate).</summary>
        public static Price Price(decimal amount, string fromCurrency, string toCurrency)
        {
            var currency = string.IsNullOrEmpty(toCurrency) ? fromCurrency : toCurrency;
            var converted = Math.Round(CurrencyFormatter.ConvertCurrency(amount, fromCurrency, ref currency), 2);
            return new Price { Amount = converted, CurrencyCode = currency, FormattedPrice = CurrencyFormatter.FormatCurrency(converted, currency) };
        }

        /// <summary>A "~/" URL made absolute to the application ("/app/..."); other URLs as they are.</summary>
        public static string AppRelative(string url)
        {
            if (string.IsNullOrEmpty(url) || !url.StartsWith("~/", StringComparison.Ordinal))
            {
                return url;
            }
            var appPath = HttpRuntime.AppDomainAppVirtualPath ?? "/";
            return appPath.TrimEnd('/') + url.Substring(1);
        }

        private static ItemAttribute[] Attributes(IEnumerable<KeyValuePair<string, string>> meta)
        {
            return meta.Select(m => new ItemAttribute { Name = m.Key, Value = new[] { m.Value ?? string.Empty } }).ToArray();
        }
    }

    public static class CatalogContext
    {
        private static readonly ICatalogSystem _current = new CatalogSystem();

        public static ICatalogSystem Current
        {
            get { return _current; }
        }

        public static MetaDataContext MetaDataContext { get; set; } = new MetaDataContext();
    }

    /// <summary>Cache of catalog data (kept in the ASP.NET runtime cache).</summary>
    public static class CatalogCache
    {
        private const string Prefix = "catalog-cache:";

        public static string CreateCacheKey(string[] keys)
        {
            return string.Join("-", keys ?? new string[0]);
        }

        /// <summary>The value, or null once its time is out. Expiry is checked here rather than by the runtime cache's
        /// own timer, which on Mono can fail on its timer thread and stop the process.</summary>
        public static object Get(string key)
        {
            var entry = HttpRuntime.Cache.Get(Prefix + key) as Tuple<object, DateTime>;
            if (entry == null || entry.Item2 > DateTime.UtcNow)
            {
                return entry == null ? null : entry.Item1;
            }
            Remove(key);
            return null;
        }

        public static void Insert(string key, object value, TimeSpan timeout)
        {
            if (value == null)
            {
                Remove(key);
                return;
            }
            HttpRuntime.Cache.Insert(Prefix + key, Tuple.Create(value, DateTime.UtcNow.Add(timeout)));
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
    /// <summary>
    /// Only two of the commerce library's search options are imitated here, and the stub's
    /// FindNodesDto reads neither of them; the real options also set things such as how many
    /// records to return and where to start.
    /// </summary>
    public class CatalogSearchOptions
    {
        public bool CacheResults { get; set; }
        public bool ReturnTotalCount { get; set; }
    }

    /// <summary>
    /// The commerce library's search parameters also carry things such as catalog names and a
    /// language; this stub keeps only the node codes, and those are all that FindNodesDto filters
    /// on.
    /// </summary>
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
        /// <summary>The tax category's name; empty for an unknown id.</summary>
        public static string GetTaxCategoryNameById(int taxCategoryId)
        {
            string name;
            return CatalogStore.Current.TaxCategories.TryGetValue(taxCategoryId, out name) ? name : string.Empty;
        }
    }

    public static class CurrencyManager
    {
        /// <summary>The store's currencies.</summary>
        public static CurrencyDto GetCurrencyDto()
        {
            var dto = new CurrencyDto();
            foreach (var currency in CatalogStore.Current.Currencies)
            {
                var row = (CurrencyDto.CurrencyRow)dto.Currency.NewRow();
                row.CurrencyCode = currency.Code;
                row.Name = currency.Name;
                dto.Currency.Rows.Add(row);
            }
            dto.AcceptChanges();
            return dto;
        }
    }
}
