/*
 * Adapts the static SearchFilterHelper.Current instance to the ISearchFilterHelper interface, so
 * callers such as FacetedBrowsingController can be handed another implementation instead. Every
 * member forwards straight to SearchFilterHelper. Only the entry-returning SearchEntries overload
 * adds behaviour: it logs a Lucene too-many-clauses failure as an error and returns null.
 */
using System.Collections.Specialized;
using System.Globalization;
using EPiServer.Business.Commerce;
using EPiServer.ServiceLocation;
using log4net;
using Lucene.Net.Search;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Website.Search;
using Mediachase.Search;
using Mediachase.Search.Extensions;

namespace EPiServer.Business.WineStore.Controllers
{
    internal class DefaultSearchFilterHelper : ISearchFilterHelper
    { 
        /// <summary>
        /// Logger shared by all instances. Only the catch block of the entry-returning
        /// SearchEntries overload writes to it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SearchReviewController));

        public SelectedFilter[] GetSelectedFilters()
        {
            return SearchFilterHelper.Current.SelectedFilters;
        }

        public CatalogEntrySearchCriteria CreateSearchCriteria(string keywords, SearchSort sort)
        {
            return SearchFilterHelper.Current.CreateSearchCriteria(keywords, sort);
        }

        public StringCollection GetOutlinesForNode(string nodeCode)
        {
            return SearchFilterHelper.GetOutlinesForNode(nodeCode);
        }

        public ISearchResults Results
        {
            get { return SearchFilterHelper.Current.Results; }
        }

        public ISearchResults SearchEntries(CatalogEntrySearchCriteria criteria)
        {
            return SearchFilterHelper.Current.SearchEntries(criteria);
        }

        /// <summary>
        /// Runs the search for full catalog entries and discards the total hit count that the
        /// underlying call reports through its out parameter. Callers must handle null, which comes
        /// back when the query expands into more Boolean clauses than Lucene allows.
        /// </summary>
        public Entries SearchEntries(CatalogEntrySearchCriteria criteria, CatalogEntryResponseGroup responseGroup, bool cacheResults, System.TimeSpan cacheTimeout)
        {
            try
            {
                int count;
                return SearchFilterHelper.Current.SearchEntries(criteria, out count, responseGroup, cacheResults, cacheTimeout);
            }
            catch (BooleanQuery.TooManyClauses ex)
            {
                // The logged message carries the search phrase, or an empty keyword when criteria
                // is null.
                _log.Error(string.Format(CultureInfo.CurrentUICulture, "Error when searching products, keyword was '{0}'", criteria == null ? string.Empty : criteria.SearchPhrase.ToString()), ex);
                return null;
            }
        }
    }
}
