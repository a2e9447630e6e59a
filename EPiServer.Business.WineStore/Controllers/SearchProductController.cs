/*
 * Searches the commerce catalog for entries, either under a catalog node or by free-text keyword,
 * and returns one page of results. Both Search overloads build a CatalogEntrySearchCriteria
 * through the injected search filter helper. They restrict it to catalogs that are active and
 * inside their start and end dates, set the paging values, and hand it to the helper's
 * SearchEntries. The node search first confirms that the node exists, then writes the node code
 * and mapped filters into the query string that BuildCriteria later reads. Missing input, an
 * unknown node, no active catalog on the node path, or a SearchException all yield the shared
 * empty Entries.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;
using EPiServer.Business.WineStore.Extensions;
using log4net;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Dto;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Catalog.Search;
using Mediachase.Commerce.Website;
using FrameworkContext = Mediachase.Commerce.FrameworkContext;
using Mediachase.Search.Extensions;
using System.Collections.Specialized;
using Mediachase.Search;

namespace EPiServer.Business.WineStore.Controllers
{
    /// <summary>
    /// Runs catalog searches by node or by keyword; every failure or empty case returns an empty
    /// Entries.
    /// </summary>
    public class SearchProductController
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SearchProductController));

        private ICatalogSystem _catalogContext;
        private ISearchFilterHelper _searchFilterHelper;
        private NameValueCollection _queryString;
        /// <summary>
        /// One instance is returned for every empty result, across all calls and requests, so
        /// callers receive the same object each time.
        /// </summary>
        private static readonly Entries _emptyEntries = new Entries();

        /// <summary>
        /// Wires in the current catalog context, a default filter helper and the live request's
        /// query string, so this constructor can only be used while an HTTP request is in progress;
        /// later query string updates change that request's own collection.
        /// </summary>
        public SearchProductController()
            : this(CatalogContext.Current, new DefaultSearchFilterHelper(), HttpContext.Current.Request.QueryString)
        {
        }
       
        /// <summary>
        /// Lets callers supply the catalog system, filter helper and query string directly; a null
        /// query string is accepted by both BuildCriteria and UpdateQueryString.
        /// </summary>
        public SearchProductController(ICatalogSystem catalogContext, ISearchFilterHelper searchFilterHelper, NameValueCollection queryString)
        {
            _catalogContext = catalogContext;
            _searchFilterHelper = searchFilterHelper;
            _queryString = queryString;
        }

        /// <summary>
        /// Search entries by criteria (node or link).
        /// </summary>
        /// <param name="catalogNodeCode">Code of node or link to search</param>
        /// <param name="startingRecord">Start index of page</param>
        /// <param name="recordsToRetrieve">Number of products on page</param>
        /// <param name="mappedFilters"></param>
        /// <returns>Entries or empty entries if CatalogNode not found</returns>
        public virtual Entries Search(string catalogNodeCode, int startingRecord, int recordsToRetrieve, string mappedFilters)
        {
            if (string.IsNullOrEmpty(catalogNodeCode))
            {
                return _emptyEntries;
            }

            if (!CatalogNodeExists(catalogNodeCode))
            {
                return _emptyEntries;
            }
     
            // Must run before BuildCriteria, which reads the "search" value from this same
            // collection, so that filter values mapped here take part in the criteria.
            _queryString.UpdateQueryString(catalogNodeCode, mappedFilters);
            
            var searchCriteria = BuildCriteria(catalogNodeCode, startingRecord, recordsToRetrieve);

            // Without any active, in-date catalog the search is not run at all.
            if (searchCriteria.CatalogNames.Count == 0)
            {
                return _emptyEntries;
            }

            try
            {
                // Asks only for the entry info response group; the boolean and the ten-minute
                // TimeSpan are passed to the helper unchanged.
                return _searchFilterHelper.SearchEntries(
                  searchCriteria,
                  new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.CatalogEntryInfo),
                  true, new TimeSpan(0, 10, 0));
            }
            catch (SearchException ex)
            {
              // The failure is logged with the node code and swallowed, so the caller gets an
              // empty page rather than an exception.
              _log.Error(string.Format(CultureInfo.CurrentUICulture, "Error when searching products, catalog node was '{0}'", catalogNodeCode), ex);
              return _emptyEntries;
            }
        }

        /// <summary>
        /// Searches the products.
        /// </summary>
        /// <param name="startingRecord">The starting record.</param>
        /// <param name="recordsToRetrieve">The records to retrieve.</param>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public virtual Entries Search(int startingRecord, int recordsToRetrieve, string keyword)
        {
          if (string.IsNullOrEmpty(keyword))
          {
            return _emptyEntries;
          }

          // Trims the keyword and collapses runs of whitespace, so "  red   wine " becomes "red
          // wine" before it is used as the search text and in the log message.
          var keywordToSearch = Regex.Replace(keyword.Trim(), @"\s+", " "); //Replace multiple space by single space
          var searchCriteria = _searchFilterHelper.CreateSearchCriteria(keywordToSearch, null);
  
          // Catalog names are filled in only when the helper left none; unlike the node search, an
          // empty list after this step does not stop the search.
          if (searchCriteria.CatalogNames.Count == 0)
          {
            // Reads catalogs through the static CatalogContext.Current rather than the injected
            // catalog system, and keeps those that are active with the current framework time
            // between StartDate and EndDate inclusive.
            var catalogDto = CatalogContext.Current.GetCatalogDto(SiteContext.Current.SiteId);
            if (catalogDto.Catalog.Count > 0)
            {
              foreach (var catalog in catalogDto.Catalog)
              {
                if (catalog.IsActive && catalog.StartDate <= FrameworkContext.Current.CurrentDateTime && catalog.EndDate >= FrameworkContext.Current.CurrentDateTime)
                {
                  searchCriteria.CatalogNames.Add(catalog.Name);
                }
              }
            }
          }
  
          searchCriteria.StartingRecord = startingRecord;
          searchCriteria.RecordsToRetrieve = recordsToRetrieve;

          try
          {
            return _searchFilterHelper.SearchEntries(searchCriteria,
              new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.CatalogEntryInfo),
              true, new TimeSpan(0, 10, 0));
          }
          catch (SearchException ex)
          {
            _log.Error(string.Format(CultureInfo.CurrentUICulture, "Error when searching products, keyword was '{0}'", keywordToSearch), ex);
            return _emptyEntries;
          }
          
        }
     
        /// <summary>
        /// Checks whether the catalog node exists.
        /// </summary>
        /// <param name="catalogNodeCode"></param>
        /// <returns></returns>
        private bool CatalogNodeExists(string catalogNodeCode)
        {
            // Requests only the total count with result caching turned off; totalNodes is filled
            // through the ref argument.
            CatalogSearchParameters searchParams = new CatalogSearchParameters();
            searchParams.CatalogNodes.Add(catalogNodeCode); // Check against category or link

            int totalNodes = 0;
            _catalogContext.FindNodesDto(searchParams, new CatalogSearchOptions { CacheResults = false, ReturnTotalCount = true }, ref totalNodes);

            return totalNodes > 0;
        }
       
        /// <summary>
        /// Starts from the helper's criteria for the query string's "search" value in the default
        /// sort order, limits it to the outlines under the node, and adds each active catalog whose
        /// date window contains the current framework time.
        /// </summary>
        private CatalogEntrySearchCriteria BuildCriteria(string catalogNodeCode, int startingRecord, int recordsToRetrieve)
        {
            CatalogEntrySearchCriteria criteria = _searchFilterHelper.CreateSearchCriteria(_queryString == null ? null : _queryString["search"], CatalogEntrySearchCriteria.DefaultSortOrder);
            criteria.StartingRecord = startingRecord;
            criteria.RecordsToRetrieve = recordsToRetrieve;
            criteria.Outlines = _searchFilterHelper.GetOutlinesForNode(catalogNodeCode);
            var catalogDto = _catalogContext.GetCatalogDto(SiteContext.Current.SiteId);
            foreach (CatalogDto.CatalogRow catalog in catalogDto.Catalog)
            {
              if (catalog.IsActive && catalog.StartDate <= FrameworkContext.Current.CurrentDateTime && catalog.EndDate >= FrameworkContext.Current.CurrentDateTime)
              {
                criteria.CatalogNames.Add(catalog.Name);
              }
            }
            return criteria;
        }
    }
}
