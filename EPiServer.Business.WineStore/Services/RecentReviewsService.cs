/*
 * WCF endpoint for product reviews that forwards each call to a new RecentReviewsController. Read
 * calls return the controller's result directly. Delete, report and post run inside
 * ServiceBase.ExecuteWithAntiForgery and put the token key it returns on the result.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Common.Security;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class RecentReviewsService : ServiceBase, IRecentReviewsService
    {
        /// <summary>
        /// The profile and company calls return ReviewsResult rather than RecentReviewsResult and
        /// carry no token key.
        /// </summary>
        public ReviewsResult GetMyProfileReviews(bool viewAllMode, string languageCode)
        {
            return new RecentReviewsController().GetMyProfileReviews(viewAllMode, languageCode);
        }

        public ReviewsResult GetCompanyLatestReviews(bool isViewAllMode, string languageCode)
        {
            return new RecentReviewsController().GetCompanyLatestReviews(isViewAllMode, languageCode);
        }

        public RecentReviewsResult GetRecentReviews(string productCode, bool viewAllMode)
        {
            return new RecentReviewsController().GetRecentReviews(productCode, viewAllMode);
        }

        public RecentReviewsResult DeleteReview(int reviewId)
        {
            // The result starts as a failure, so if the wrapped action does not run the caller
            // still gets IsSuccess false. The lambda replaces the whole object, and TokenKey is
            // set afterwards so it ends up on whichever object is returned.
            var result = new RecentReviewsResult { IsSuccess = false };
            var tokenKey = ExecuteWithAntiForgery(() =>
            {
                result = new RecentReviewsController().DeleteReview(reviewId);
            });

            result.TokenKey = tokenKey;

            return result;
        }

        public RecentReviewsResult ReportReview(int reviewId, string reportDescription)
        {
            var result = new RecentReviewsResult { IsSuccess = false };
            // Same pattern as DeleteReview: a default failure, replaced by the controller's
            // result, then given the token key.
            var tokenKey = ExecuteWithAntiForgery(() =>
            {
                result = new RecentReviewsController().ReportReview(reviewId, reportDescription);
            });

            result.TokenKey = tokenKey;

            return result;
        }

        public RecentReviewsResult PostComment(string entityId, Guid pageId, string header, string body)
        {
            var result = new RecentReviewsResult { IsSuccess = false };

            // Same pattern again, forwarding the entity id, page id, header and body unchanged.
            var tokenKey = ExecuteWithAntiForgery(() =>
            {
                result = new RecentReviewsController().PostComment(entityId, pageId, header, body);
            });

            result.TokenKey = tokenKey;

            return result;
        }
    }
}
