/*
 * Builds the facet data for faceted catalog browsing. List passes the node code and mapped filters
 * to UpdateQueryString and fetches facet groups. It then projects both the groups and the
 * currently selected filters into FilterItem objects inside a FacetedBrowsingServiceResult. Facet
 * groups come from the search helper's existing results when there are any; otherwise a fresh
 * search is built from the "search" query parameter. The facet groups are cached per node and
 * search criteria. The query string, search helper and cache are all injected, and the
 * parameterless constructor binds them to the current HTTP request, the default search helper and
 * the catalog cache.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using Mediachase.Commerce.Website.Search;
using Mediachase.Search;
using Mediachase.Search.Extensions;
using System;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Objects.FacetedBrowsing;

namespace EPiServer.Business.WineStore.Controllers
{   
    public class FacetedBrowsingController
    {
        /// <summary>
        /// Exposes the static catalog cache through ICatalogCache, so GetFacets can use either it
        /// or an injected substitute.
        /// </summary>
        private class SystemCatalogCache : ICatalogCache
        {
            public string CreateCacheKey(params string[] keys)
            {
                return Mediachase.Commerce.Catalog.CatalogCache.CreateCacheKey(keys);
            }

            public object GetItem(string key)
            {
                return Mediachase.Commerce.Catalog.CatalogCache.Get(key);
            }

            public void Insert(string key, object dataToStore, System.TimeSpan cacheTimeSpan)
            {
                Mediachase.Commerce.Catalog.CatalogCache.Insert(key, dataToStore, cacheTimeSpan);
            }
        }

        /// <summary>
        /// List passes this collection to UpdateQueryString before GetFacets reads the "search"
        /// parameter from it.
        /// </summary>
        private NameValueCollection _queryString;
        private ISearchFilterHelper _searchFilterHelper;
        private ICatalogCache _catalogCache;

        /// <summary>
        /// Reads HttpContext.Current.Request, so this constructor can only be used while an HTTP
        /// request is being handled.
        /// </summary>
        public FacetedBrowsingController()
            :this(HttpContext.Current.Request.QueryString, new DefaultSearchFilterHelper(), new SystemCatalogCache())
        {}

        public FacetedBrowsingController(NameValueCollection queryString, ISearchFilterHelper searchFilterHelper, ICatalogCache catalogCache)
        {
            _queryString = queryString;
            _searchFilterHelper = searchFilterHelper;
            _catalogCache = catalogCache;
        }

        /// <summary>
        /// Same as List with no mapped filters.
        /// </summary>
        public virtual FacetedBrowsingServiceResult ListAll(string catalogNodeCode, int cacheTimeout)
        {
            return List(null, catalogNodeCode, cacheTimeout);
        }

        /// <summary>
        /// The query string update must come first, because GetFacets reads the search keyword from
        /// it. Caching is always requested here, with cacheTimeout given in minutes.
        /// </summary>
        public virtual FacetedBrowsingServiceResult List(string mappedFilters, string catalogNodeCode, int cacheTimeout)
        {            
            _queryString.UpdateQueryString(catalogNodeCode, mappedFilters);
            
            var groups = GetFacets(_queryString, catalogNodeCode, true, cacheTimeout);
            
            // Both projections are deferred LINQ queries. They are evaluated each time the
            // result's sequences are enumerated, not when this method returns.
            var facets = groups.Select(filterGroup => new FilterGroup
                                                          {
                                                              GroupName = filterGroup.Name,
                                                              Items = (filterGroup.Facets.Select(filter => new FilterItem
                                                                                                               {
                                                                                                                   GroupName = filter.Group.Name, 
                                                                                                                   GroupKey = filter.Group.FieldName,
                                                                                                                   Name = filter.Name,
                                                                                                                   Key = filter.Key,
                                                                                                                   Count = filter.Count
                                                                                                               }))
                                                          });

            return new FacetedBrowsingServiceResult
                       {
                           SelectedFilters = _searchFilterHelper.GetSelectedFilters().Select(filter => new FilterItem
                                                                                                       {
                                                                                                           GroupName = filter.Name,
                                                                                                           GroupKey = filter.Filter.field,
                                                                                                           Name = filter.ValueName,
                                                                                                           Key = filter.PriceRangeValue != null ? filter.PriceRangeValue.key : (filter.RangeValue != null ? filter.RangeValue.key : filter.SimpleValue.key)
                                                                                                       }),
                           Facets = facets,
                           IsSuccess = true
                       };
        }

        /// <summary>
        /// The cache key combines "search-catalog-facets" (with "-" and the node code appended when
        /// one is given) and the criteria's CacheKey. For example, node "red" gives the parts
        /// "search-catalog-facets-red" and the criteria key.
        /// </summary>
        private ISearchFacetGroup[] GetFacets(NameValueCollection queryStrings, string nodeValue, bool cacheResults, int cacheTimeout)
        {
            string cacheKey = string.Empty;
            // A null collection gives an empty keyword.
            string query = queryStrings != null ? queryStrings["search"] : string.Empty;
            // The criteria are built before the cache check because their CacheKey is part of the
            // cache key.
            var searchCriteria = _searchFilterHelper.CreateSearchCriteria(query, null);

            if (cacheResults)
            {
                string key = string.IsNullOrEmpty(nodeValue) ? "search-catalog-facets" : string.Concat("search-catalog-facets-", nodeValue);
                cacheKey = _catalogCache.CreateCacheKey(key, searchCriteria != null ? searchCriteria.CacheKey : string.Empty);
                object cacheItem = _catalogCache.GetItem(cacheKey);
                if (cacheItem != null)
                {
                    // A cache hit returns the stored array without consulting the search helper.
                    return (FacetGroup[])cacheItem;
                }
            }

            // Results from a search already run through the helper take precedence. A new search
            // with searchCriteria runs only when there are none.
            var result = _searchFilterHelper.Results;
            ISearchFacetGroup[] ret = (result != null ? result.FacetGroups : _searchFilterHelper.SearchEntries(searchCriteria).FacetGroups);

            // cacheKey stays empty when cacheResults is false, so nothing is stored in that case.
            if (!string.IsNullOrEmpty(cacheKey))
            {
                // cacheTimeout is read as minutes; for example, 30 gives a TimeSpan of 00:30:00.
                _catalogCache.Insert(cacheKey, ret, new TimeSpan(0, cacheTimeout, 0));
            }

            return ret;
        }
    }
}
