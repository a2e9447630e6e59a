/*
 * WCF endpoint for comments on a catalog node. It lists them through RegionCommentController with
 * a limit of three. It also reports or deletes one comment through ProductComment and then lists
 * the node's comments again.
 */
using EPiServer.Business.Commerce.Services;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class RegionCommentService : ServiceBase, IRegionCommentService
    {
        private const int DefaultCommentCountLimit = 3;

        public ProductReviewResult GetCommentList(int catalogNodeId)
        {
            return new RegionCommentController().GetComments(catalogNodeId, DefaultCommentCountLimit);
        }

        public ProductReviewResult ReportComment(CommentEntityType entityType, int catalogNodeId, int commentId, string reportDescription)
        {
            var result = new ProductReviewResult { IsSuccess = false };

            // The comment is reported first and the list is read afterwards, so the reply shows
            // the list as it is after the report. If the wrapper does not run the action, the
            // default failure result comes back with only the token key set.
            var tokenKey = ExecuteWithAntiForgery(() =>
                              {
                                  new ProductComment().ReportComment(entityType, commentId, reportDescription);

                                  result = GetCommentList(catalogNodeId);
                              });

            result.TokenKey = tokenKey;

            return result;
        }

        public ProductReviewResult DeleteComment(CommentEntityType entityType, int catalogNodeId, int commentId)
        {
            var result = new ProductReviewResult { IsSuccess = false };

            var tokenKey = ExecuteWithAntiForgery(() =>
                {
                    // Same order as ReportComment: the comment is deleted, then the list is read
                    // with the default limit of three.
                    new ProductComment().DeleteComment(entityType, commentId);

                    result = GetCommentList(catalogNodeId);
                });

            result.TokenKey = tokenKey;

            return result;
        }
    }
}
