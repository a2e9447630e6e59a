// Stand-in for the commerce host library (Mediachase.Commerce.Website.Search): faceted catalog search for the storefront.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Search;
using Mediachase.Search.Extensions;

namespace Mediachase.Commerce.Website.Search
{
    /// <summary>A facet value the shopper has selected (from the query string).</summary>
    public class SelectedFilter
    {
        public string Name { get; set; }
        public string ValueName { get; set; }
        public SearchFilter Filter { get; set; }
        public SimpleValue SimpleValue { get; set; }
        public RangeValue RangeValue { get; set; }
        public PriceRangeValue PriceRangeValue { get; set; }
    }

    /// <summary>
    /// The storefront's catalog search, one per request. It reads the current request's query string:
    /// "nc" holds the code(s) of the node to search in (comma-separated), and the field of each search filter
    /// (App_Data/SearchFilters.xml) the key of its selected value, e.g. "colour=Red&amp;price=gbp-15-30".
    /// </summary>
    public class SearchFilterHelper
    {
        private const string ItemKey = "Mediachase.Commerce.Website.Search.SearchFilterHelper";
        private const string NodeCodeKey = "nc";

        [ThreadStatic]
        private static SearchFilterHelper _withoutRequest;

        /// <summary>The helper of the current request (of the thread when there is no request).</summary>
        public static SearchFilterHelper Current
        {
            get
            {
                var context = HttpContext.Current;
                if (context == null)
                {
                    return _withoutRequest ?? (_withoutRequest = new SearchFilterHelper());
                }
                var helper = context.Items[ItemKey] as SearchFilterHelper;
                if (helper == null)
                {
                    context.Items[ItemKey] = helper = new SearchFilterHelper();
                }
                return helper;
            }
        }

        /// <summary>The filter values selected in the query string as it is now; unknown fields and keys are ignored.</summary>
        public SelectedFilter[] SelectedFilters
        {
            get
            {
                return Selections().Select(s => new SelectedFilter
                {
                    Name = s.Filter.Name,
                    ValueName = s.ValueName,
                    Filter = s.Filter,
                    SimpleValue = s.SimpleValue,
                    RangeValue = s.RangeValue,
                    PriceRangeValue = s.PriceRangeValue
                }).ToArray();
            }
        }

        /// <summary>The results of the last search of this request, or null.</summary>
        public ISearchResults Results { get; private set; }

        /// <summary>
        /// Criteria for the keywords, the node(s) of "nc" and the selected filters, in the visitor's currency;
        /// a null sort uses the default order. Catalog names are left to the caller (none: the site's catalogs).
        /// </summary>
        public CatalogEntrySearchCriteria CreateSearchCriteria(string keywords, SearchSort sort)
        {
            var criteria = new CatalogEntrySearchCriteria
            {
                SearchPhrase = keywords,
                Sort = sort ?? CatalogEntrySearchCriteria.DefaultSortOrder,
                Currency = SiteContext.Current.CurrencyCode
            };
            var query = QueryString();
            var nodeCodes = query == null ? null : query[NodeCodeKey];
            if (!string.IsNullOrEmpty(nodeCodes))
            {
                foreach (var code in nodeCodes.Split(',').Select(c => c.Trim()).Where(c => c.Length > 0))
                {
                    foreach (string outline in GetOutlinesForNode(code))
                    {
                        if (!criteria.Outlines.Contains(outline)) criteria.Outlines.Add(outline);
                    }
                }
            }
            criteria.Filters.AddRange(Selections());
            return criteria;
        }

        /// <summary>The outlines of the node ("Catalog/Parent/Node"); empty for an unknown code. A search in them finds the entries of the node and of the nodes below it.</summary>
        public static StringCollection GetOutlinesForNode(string nodeCode)
        {
            var outlines = new StringCollection();
            var store = CatalogStore.Current;
            var outline = SearchIndex.Outline(store, store.FindNode(nodeCode));
            if (outline != null) outlines.Add(outline);
            return outlines;
        }

        /// <summary>Runs the search; the results hold the facets of all matches (and become <see cref="Results"/>).</summary>
        public ISearchResults SearchEntries(CatalogEntrySearchCriteria criteria)
        {
            if (criteria == null) throw new ArgumentNullException(nameof(criteria));
            var results = SearchIndex.Current.Search(criteria);
            Results = results;
            return results;
        }

        /// <summary>
        /// Runs the search and returns the requested page of entries (Entry null when nothing matched) with the
        /// total in TotalResults and <paramref name="count"/>. With <paramref name="cacheResults"/> the results
        /// are kept in the catalog cache for the timeout (and used while the catalog data is unchanged).
        /// </summary>
        public Entries SearchEntries(CatalogEntrySearchCriteria criteria, out int count, CatalogEntryResponseGroup responseGroup, bool cacheResults, TimeSpan cacheTimeout)
        {
            if (criteria == null) throw new ArgumentNullException(nameof(criteria));
            var index = SearchIndex.Current;
            SearchResults results = null;
            string cacheKey = null;
            if (cacheResults)
            {
                cacheKey = CatalogCache.CreateCacheKey(new[]
                {
                    "search-entries",
                    SiteContext.Current.SiteId.ToString(),
                    criteria.Currency ?? SiteContext.Current.CurrencyCode,
                    criteria.CacheKey
                });
                results = CatalogCache.Get(cacheKey) as SearchResults;
                if (results != null && !ReferenceEquals(results.Index, index)) results = null;
            }
            if (results == null)
            {
                results = index.Search(criteria);
                if (cacheKey != null && cacheTimeout > TimeSpan.Zero) CatalogCache.Insert(cacheKey, results, cacheTimeout);
            }
            Results = results;
            count = results.TotalCount;
            return new Entries
            {
                TotalResults = results.TotalCount,
                Entry = results.TotalCount == 0 ? null : results.Page.Select(d => CatalogObjects.Entry(index.Store, d.Entry, true)).ToArray()
            };
        }

        private IEnumerable<FilterSelection> Selections()
        {
            var query = QueryString();
            if (query == null) yield break;
            var index = SearchIndex.Current;
            foreach (var filter in SearchFilterConfiguration.Current.Filters)
            {
                var selection = index.Select(filter, query[filter.field]);
                if (selection != null) yield return selection;
            }
        }

        private static NameValueCollection QueryString()
        {
            var context = HttpContext.Current;
            return context == null ? null : context.Request.QueryString;
        }
    }
}
