/*
 * Searches the site's CMS pages for a keyword and returns one page of hits, each as a CmsPageItem
 * with a short plain-text preview, title, editor, split last-changed date and friendly link.
 * SearchPagesByKeyword checks the paging arguments and keyword, then gets the full hit collection
 * through the search delegate. GetCmsPageDetailInformation cuts the requested window from that
 * collection and maps each hit, using GetPreviewText and the link delegate. By default the
 * delegates point at GetSearchDataSource, which runs a search across every registered virtual path
 * provider under the start page in the preferred culture, and at GetFriendlyPageLink.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Hosting;
using System.Web.UI;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Core;
using EPiServer.Core.Html;
using EPiServer.Globalization;
using EPiServer.Web.Hosting;
using EPiServer.Web.WebControls;

namespace EPiServer.Business.WineStore.Controllers
{
    public class SearchPagesController
    {
        /// <summary>
        /// Length limit passed to TextIndexer.StripHtml when building a preview.
        /// </summary>
        private const int PREVIEW_TEXT_LENGTH = 150;

        /// <summary>
        /// Search and link building go through these delegates so that the paging and mapping code
        /// runs the same whatever source is plugged in.
        /// </summary>
        private Func<string, PageDataCollection> _getSearchDataSource;
        private Func<PageData, string> _getFriendlyPageLink;

        public SearchPagesController()
        {
            _getSearchDataSource = GetSearchDataSource;
            _getFriendlyPageLink = GetFriendlyPageLink;
        }

        /// <summary>
        /// Lets a caller supply its own search and link functions in place of GetSearchDataSource
        /// and GetFriendlyPageLink.
        /// </summary>
        public SearchPagesController(Func<string, PageDataCollection> getSearchDataSource, Func<PageData, string> getFriendlyPageLink)
        {
            _getSearchDataSource = getSearchDataSource;
            _getFriendlyPageLink = getFriendlyPageLink;
        }


        public virtual CmsPageSearchResult SearchPagesByKeyword(string keyword, int startingRecord, int recordsToRetrieve)
        {
            var result = new CmsPageSearchResult
                {
                    IsSuccess = false,
                    Items = new List<CmsPageItem>()
                };

            // Invalid paging returns IsSuccess false, no items and TotalCount 0, and no search
            // runs.
            if (recordsToRetrieve <= 0 || startingRecord < 0)
            {
                return result;
            }

            // A blank or whitespace-only keyword counts as a successful search with no hits, and
            // no search runs.
            if (string.IsNullOrWhiteSpace(keyword))
            {
                result.IsSuccess = true;
                return result;
            }

            var dataSource = _getSearchDataSource(keyword);

            result.Items = GetCmsPageDetailInformation(startingRecord, recordsToRetrieve, dataSource);
            // TotalCount is the size of the whole hit collection, not of the returned window, so
            // the caller can build pager links from it.
            result.TotalCount = dataSource.Count;
            result.IsSuccess = true;
            return result;
        }

        protected IEnumerable<CmsPageItem> GetCmsPageDetailInformation(int startingRecord, int recordsToRetrieve, PageDataCollection dataSource)
        {
            var pageList = new List<CmsPageItem>();
            // A null or empty source, or a start at or past the last hit, yields an empty array
            // rather than an exception from GetRange.
            if (dataSource == null || dataSource.Count() == 0 || startingRecord >= dataSource.Count)
            {
                return pageList.ToArray();
            }

            // The count is clamped to what remains. With 25 hits, start 20 and 10 requested, this
            // takes GetRange(20, Min(5, 10)), which returns hits 20 to 24.
            var pages = dataSource.ToList().GetRange(startingRecord, Math.Min(dataSource.Count - startingRecord, recordsToRetrieve));
            foreach (var pageData in pages)
            {
                var cmsPageItem = new CmsPageItem();
                cmsPageItem.ShortDescription = GetPreviewText(pageData);
                cmsPageItem.Title = pageData.PageName;
                cmsPageItem.Editor = pageData.ChangedBy;
                cmsPageItem.LastUpdateDay = pageData.Changed.Day;
                // Invariant culture makes the month abbreviation the same English form ("Mar", for
                // example) whatever the site language.
                cmsPageItem.LastUpdateMonth = pageData.Changed.ToString("MMM", CultureInfo.InvariantCulture);
                cmsPageItem.LastUpdateYear = pageData.Changed.Year;
                cmsPageItem.PageLink = _getFriendlyPageLink.Invoke(pageData);
                pageList.Add(cmsPageItem);
            }

            return pageList.ToArray();
        }


        protected string GetFriendlyPageLink(PageData item)
        {
            // Returns an empty link for a null page instead of throwing.
            if (item == null)
            {
                return string.Empty;
            }

            return item.PageLink.GetFriendlyPageLink();
        }

        protected static string GetPreviewText(object dataItem)
        {
            string text = string.Empty;

            if (dataItem == null)
            {
                return text;
            }

            PageData page = dataItem as PageData;

            // MainIntro wins only when it is present and non-empty. Otherwise MainBody is used if
            // present, and if neither exists the preview stays empty.
            if (page.Property["MainIntro"] != null && page.Property["MainIntro"].ToString().Length > 0)
            {
                text = page.Property["MainIntro"].ToString();
            }
            else
            {
                if (page.Property["MainBody"] != null)
                {
                    text = page.Property["MainBody"].ToString();
                }
            }

            // Tags are removed and the text is limited to PREVIEW_TEXT_LENGTH, so editors' markup
            // never reaches the preview.
            text = TextIndexer.StripHtml(text, PREVIEW_TEXT_LENGTH);

            return text;
        }


        protected PageDataCollection GetSearchDataSource(string keyword)
        {

            string searchLocations = string.Empty;
            foreach (var kp in VirtualPathHandler.Instance.VirtualPathProviders)
            {
                // Every name gets a leading comma. With providers A and B this gives ",A,B", and
                // the TrimStart below turns that into "A,B". With no providers the list stays
                // empty.
                searchLocations += ("," + kp.Value.Name);
            }
        
            var searchProvider = new SearchDataSource();
            searchLocations = searchLocations.TrimStart(',');

            searchProvider.SearchLocations = searchLocations;
            // Runs of whitespace collapse to one space, so the ten-word cut below counts words
            // correctly.
            searchProvider.SearchQuery = Regex.Replace(keyword, @"\s+", " ");
            searchProvider.PageLink = PageReference.StartPage;
            searchProvider.LanguageBranches = ContentLanguage.PreferredCulture.Name;
            // The query sent to the search is at most the first ten words of the collapsed
            // keyword.
            searchProvider.SearchQuery = GetFirstTenWords(searchProvider.SearchQuery);

            // The `as` cast yields null if Select returns something other than a
            // PageDataCollection.
            return searchProvider.Select(DataSourceSelectArguments.Empty) as PageDataCollection;
        }

        private static string GetFirstTenWords(string str)
        {
            // The pattern takes leading whitespace, then up to nine word-plus-space pairs, then
            // one final word. For a twelve-word query it returns words one to ten, and any leading
            // space stays in the match.
            var matchFirstTenWords = Regex.Matches(str, @"^\s*([\S]+[\s]+){0,9}[\S]+");

            return matchFirstTenWords[0].ToString();
        }
    }
}
