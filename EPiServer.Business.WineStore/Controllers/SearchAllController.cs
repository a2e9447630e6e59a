/*
 * Builds one combined, paged search result over products, product reviews and CMS pages. Search
 * first asks each source for its total count, then walks the three sources round-robin (product,
 * review, page, repeat), giving every match a position in one merged sequence and skipping any
 * source that is used up. Each item is fetched with its own one-record query at that source's
 * offset, and only once the merged position has reached startingRecord. The per-source and merged
 * cursors are instance fields advanced by the Process methods, and they start from zero on a new
 * instance.
 */
using System.Collections.Generic;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.Services;
using EPiServer.Editor;
using EPiServer.Globalization;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Security;

namespace EPiServer.Business.WineStore.Controllers
{
    public class SearchAllController
    {
        /// <summary>
        /// Collaborators for the three sources and for turning catalog entries into ProductOverview
        /// objects; they are set only through the constructors.
        /// </summary>
        private SearchProductController _productController;
        private SearchReviewController _reviewController;
        private SearchPagesController _pagesController;
        private SearchProductService _searchProductService;

        /// <summary>
        /// Per-source totals, filled by GetSearchAllTotalCount before any paging; the loop in
        /// Search ends once every per-source cursor below equals its total.
        /// </summary>
        private int _productTotalCount;
        private int _reviewTotalCount;
        private int _cmsPagesTotalCount;
        /// <summary>
        /// How many matches of each source the round-robin has consumed so far, including skipped
        /// ones before startingRecord; each value is also that source's offset for its next
        /// one-record fetch.
        /// </summary>
        private int _productCount;
        private int _reviewCount;
        private int _cmsPagesCount;
        /// <summary>
        /// Position in the merged sequence; it grows by one whenever any source consumes a match,
        /// and it decides both when fetching starts (at startingRecord) and when the loop stops.
        /// </summary>
        private int _recordIdx;
        /// <summary>
        /// Constructor with no parameter
        /// </summary>
        public SearchAllController()
            : this(new SearchProductController(), new SearchReviewController(), new SearchPagesController(), new SearchProductService())
        { }

        /// <summary>
        /// Constructor with parameters
        /// 
        /// Usefull while unit testing
        /// </summary>
        /// <param name="productController"></param>
        /// <param name="reviewController"></param>
        /// <param name="pagesController"></param>
        /// <param name="searchProductService"></param>
        public SearchAllController(SearchProductController productController,
                                   SearchReviewController reviewController,
                                   SearchPagesController pagesController,
                                   SearchProductService searchProductService
            )
        {
            _productController = productController;
            _reviewController = reviewController;
            _pagesController = pagesController;
            _searchProductService = searchProductService;
        }

        /// <summary>
        /// Search all records
        /// </summary>
        /// <param name="startingRecord"> Starting index to retrieve</param>
        /// <param name="recordsToRetrieve">How many records to retrieve</param>
        /// <param name="languageCode">Language code</param>
        /// <param name="keyword"> Search Keyword</param>
        /// <returns> SearchAll Result with products, reviews, cms pages with pagition</returns>
        public SearchAllResult Search(int startingRecord, int recordsToRetrieve, string languageCode, string keyword)
        {
            // IsSuccess is set to true up front, and nothing below changes it.
            var searchResult = new SearchAllResult {IsSuccess = true };
            GetSearchAllTotalCount(keyword);

            searchResult.ProductCount = _productTotalCount;
            searchResult.ReviewCount = _reviewTotalCount;
            searchResult.CmsPagesCount = _cmsPagesTotalCount;
            searchResult.TotalCount = _productTotalCount + _reviewTotalCount + _cmsPagesTotalCount;

            // With -1 only the four counts are returned and SearchAllItems is left unset.
            if (recordsToRetrieve == -1) // no pagination
            {
                return searchResult;
            }

            var mod = 0;
            var searchAllItems = new List<SearchAllResultItem>();

            // This is set before the loop because GetProduct converts entries through this
            // service.
            _searchProductService.LanguageCode = languageCode;

            // Each pass calls one Process method chosen by mod (0, 1, 2, then back to 0), and the
            // exit test runs after every single pass. Example: totals of products 1, reviews 3 and
            // pages 0, with startingRecord 2 and recordsToRetrieve 2. P0 takes position 0 and R0
            // position 1, both unfetched. The empty page source and the spent product source are
            // skipped without moving _recordIdx. R1 and R2 are then fetched at positions 2 and 3,
            // and the loop stops at _recordIdx 4 with two reviews.
            do
            {
                if (mod == 0)
                {
                    var productItem = ProcessProductRecord(keyword, startingRecord);
                    if (productItem != null)
                    {
                        searchAllItems.Add(productItem);
                    }
                    mod++;
                }
                else if (mod == 1)
                {
                    var reviewItem = ProcessReviewRecord(keyword, startingRecord);
                    if (reviewItem != null)
                    {
                        searchAllItems.Add(reviewItem);
                    }
                    mod++;
                }
                else if (mod == 2)
                {
                    var cmsPageItem = ProcessCmsPageRecord(keyword, startingRecord);
                    if (cmsPageItem != null)
                    {
                        searchAllItems.Add(cmsPageItem);
                    }
                    mod = 0;
                }
            } while (!(_recordIdx == (startingRecord + recordsToRetrieve) || (_productCount == _productTotalCount && _reviewCount == _reviewTotalCount && _cmsPagesCount == _cmsPagesTotalCount)));

            searchResult.SearchAllItems = searchAllItems;
            return searchResult;
        }

        /// <summary>
        /// Consumes the next CMS page match if any remain, advancing both cursors even when the
        /// record lies before startingRecord and is not fetched. It returns null when the source is
        /// spent, which the loop treats as nothing to add.
        /// </summary>
        private SearchAllResultItem ProcessCmsPageRecord(string keyword, int startingRecord)
        {
            SearchAllResultItem searchAllItem = null;

            if (_cmsPagesCount < _cmsPagesTotalCount)
            {
                if (_recordIdx >= startingRecord)
                {
                    searchAllItem = GetCmsPage(keyword, _cmsPagesCount);
                }
                _cmsPagesCount++;
                _recordIdx++;
            }
            return searchAllItem;
        }

        /// <summary>
        /// Review counterpart of the page step; the item can still be null if GetReview's
        /// one-record query comes back empty.
        /// </summary>
        private SearchAllResultItem ProcessReviewRecord(string keyword, int startingRecord)
        {
            SearchAllResultItem searchAllItem = null;

            if (_reviewCount < _reviewTotalCount)
            {
                if (_recordIdx >= startingRecord)
                {
                    searchAllItem = GetReview(keyword, _reviewCount);
                }
                _reviewCount++;
                _recordIdx++;
            }

            return searchAllItem;
        }

        private SearchAllResultItem ProcessProductRecord(string keyword, int startingRecord)
        {
            SearchAllResultItem searchAllItem = null;

            if (_productCount < _productTotalCount)
            {
                if (_recordIdx >= startingRecord)
                {
                    searchAllItem = GetProduct(keyword, _productCount);
                }
                _recordIdx++;
                _productCount++;
            }
            return searchAllItem;
        }

        /// <summary>
        /// Runs a page search of size one at the page cursor and wraps its first item; null means
        /// nothing was found at that offset.
        /// </summary>
        private SearchAllResultItem GetCmsPage(string keyword, int cmsPagesCount)
        {
            CmsPageSearchResult pages = _pagesController.SearchPagesByKeyword(keyword, cmsPagesCount, 1);
            if (pages.TotalCount > 0)
            {
                foreach (CmsPageItem page in pages.Items)
                {
                    return new SearchAllResultItem
                    {
                        CmsPage = page,
                    };
                }
            }
            return null;
        }

        private SearchAllResultItem GetReview(string keyword, int reviewCount)
        {
            ProductReviewSearchResult reviewList = _reviewController.Search(reviewCount, 1, keyword);
            if (reviewList.TotalCount > 0)
            {
                foreach (ProductReview review in reviewList.Items)
                {
                    return new SearchAllResultItem
                    {
                        Review = review,
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches the single product at offset productCount and converts it using the language
        /// code set in Search.
        /// </summary>
        private SearchAllResultItem GetProduct(string keyword, int productCount)
        {
            Entries entries = _productController.Search(productCount, 1, keyword);
            if (entries.TotalResults > 0)
            {
                ProductOverview product = _searchProductService.ToProductOverview(entries[0]);
                return new SearchAllResultItem
                {
                    Product = product,
                };
            }
            return null;
        }

        /// <summary>
        /// Each source is queried at offset 0 with size 1 only to read its total. A review search
        /// with a null or empty keyword reports 0, so reviews then drop out of the merge.
        /// </summary>
        private void GetSearchAllTotalCount(string keyword)
        {
             _productTotalCount = _productController.Search(0, 1, keyword).TotalResults;
             _reviewTotalCount = _reviewController.Search(0, 1, keyword).TotalCount;
             _cmsPagesTotalCount = _pagesController.SearchPagesByKeyword(keyword, 0, 1).TotalCount;
        }
    }
}
