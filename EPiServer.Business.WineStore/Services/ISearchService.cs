using System.ServiceModel;
using System.ServiceModel.Web;
using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Services
{
    /// <summary>
    /// ISearchService interface and Message contract
    /// </summary>
    [ServiceContract]
    public interface ISearchService
    {
        /// <summary>
        /// Search products by keyword
        /// </summary>
        /// <param name="startingRecord">Starting record page the products will be retrieved</param>
        /// <param name="recordsToRetrieve">The number of products to retrieve</param>
        /// <param name="languageCode">Language code</param>
        /// <param name="keyword">Keyword.</param>
        /// <returns>SearchAllResult ojbect</returns>
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        SearchAllResult SearchAllByKeyword(int startingRecord, int recordsToRetrieve, string languageCode, string keyword);

        /// <summary>
        /// Gets the CMS pages search by keyword.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <param name="startingRecord">The starting record.</param>
        /// <param name="recordsToRetrieve">The records to retrieve.</param>
        /// <returns>Return CmsPageSearchResult.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        CmsPageSearchResult SearchPagesByKeyword(string keyword, int startingRecord, int recordsToRetrieve);

        /// <summary>
        /// Gets the CMS reviews search by keyword.
        /// </summary>
        /// <param name="startingRecord">The starting record.</param>
        /// <param name="recordsToRetrieve">The records to retrieve.</param>
        /// <param name="keyword">Keyword</param>
        /// <returns>Return ProductReviewSearchResult.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        ProductReviewSearchResult SearchReview(int startingRecord, int recordsToRetrieve, string keyword);
    }
}
