/*
 * WCF contract for reviews, where every operation is a JSON POST with a wrapped body. The profile
 * and company queries return a ReviewsResult, while the product-level calls return a
 * RecentReviewsResult. Reviews are addressed by an int id, and a comment names its target by a
 * string entityId plus a page Guid.
 */
namespace EPiServer.Business.WineStore.Services
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using EPiServer.Business.Commerce.Services;
    using EPiServer.Business.WineStore.Objects;

    [ServiceContract]
    public interface IRecentReviewsService
    {
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        ReviewsResult GetMyProfileReviews(bool viewAllMode, string languageCode);

        /// <summary>
        /// Here the JSON property is isViewAllMode, not viewAllMode as in the other two list
        /// queries, so clients must send the name that matches each operation.
        /// </summary>
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        ReviewsResult GetCompanyLatestReviews(bool isViewAllMode, string languageCode);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        RecentReviewsResult GetRecentReviews(string productCode, bool viewAllMode);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        RecentReviewsResult DeleteReview(int reviewId);

        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        RecentReviewsResult ReportReview(int reviewId, string reportDescription);

        /// <summary>
        /// Example body: {"entityId": "...", "pageId": "...", "header": "...", "body": "..."}.
        /// </summary>
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        RecentReviewsResult PostComment(string entityId, Guid pageId, string header, string body);
    }
}
