// Stand-in for the commerce host library (Mediachase.Commerce.Website.Search): faceted catalog search for the storefront.
using System;
using System.Collections.Specialized;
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

    public class SearchFilterHelper
    {
        public static SearchFilterHelper Current
        {
            get { throw new NotImplementedException(); }
        }

        public SelectedFilter[] SelectedFilters
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>The results of the last search, or null.</summary>
        public ISearchResults Results
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>Criteria for the keywords and selected filters; a null sort uses the default order.</summary>
        public CatalogEntrySearchCriteria CreateSearchCriteria(string keywords, SearchSort sort)
        {
            throw new NotImplementedException();
        }

        public static StringCollection GetOutlinesForNode(string nodeCode)
        {
            throw new NotImplementedException();
        }

        public ISearchResults SearchEntries(CatalogEntrySearchCriteria criteria)
        {
            throw new NotImplementedException();
        }

        public Entries SearchEntries(CatalogEntrySearchCriteria criteria, out int count, CatalogEntryResponseGroup responseGroup, bool cacheResults, TimeSpan cacheTimeout)
        {
            throw new NotImplementedException();
        }
    }
}
