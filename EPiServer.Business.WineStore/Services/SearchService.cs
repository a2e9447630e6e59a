/*
 * Keyword search endpoints for all content, CMS pages and product reviews. Each creates a new
 * controller per call and passes the arguments through without an anti-forgery check.
 */
using System.ServiceModel.Activation;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class SearchService : ServiceBase, ISearchService
    {
        public SearchAllResult SearchAllByKeyword(int startingRecord, int recordsToRetrieve, string languageCode, string keyword)
        {
            return new SearchAllController().Search(startingRecord, recordsToRetrieve, languageCode, keyword);
        }

        public CmsPageSearchResult SearchPagesByKeyword(string keyword, int startingRecord, int recordsToRetrieve)
        {
            return new SearchPagesController().SearchPagesByKeyword(keyword, startingRecord, recordsToRetrieve);
        }

        public ProductReviewSearchResult SearchReview(int startingRecord, int recordsToRetrieve, string keyword)
        {
            return new SearchReviewController().Search(startingRecord, recordsToRetrieve, keyword);
        }
    }
}
