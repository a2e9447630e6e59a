/*
 * Contract for catalog entry search with filters. It exposes the selected filters, builds
 * CatalogEntrySearchCriteria from keywords and a sort, lists outlines for a node code, runs
 * searches and exposes ISearchResults through Results.
 */
namespace EPiServer.Business.WineStore.Controllers
{
    using System.Collections.Specialized;
    using Mediachase.Search;
    using Mediachase.Search.Extensions;
    using Mediachase.Commerce.Website.Search;
    using Mediachase.Commerce.Catalog.Managers;
    using Mediachase.Commerce.Catalog.Objects;

    public interface ISearchFilterHelper
    {
        SelectedFilter[] GetSelectedFilters();
        CatalogEntrySearchCriteria CreateSearchCriteria(string keywords, SearchSort sort);
        StringCollection GetOutlinesForNode(string nodeCode);
        ISearchResults Results { get; }
        ISearchResults SearchEntries(CatalogEntrySearchCriteria criteria);
        /// <summary>
        /// This overload returns Entries loaded with the given response group and takes a flag and
        /// a timeout for caching them.
        /// </summary>
        Entries SearchEntries(CatalogEntrySearchCriteria criteria, CatalogEntryResponseGroup responseGroup, bool cacheResults, System.TimeSpan cacheTimeout);
    }
}
