/*
 * WCF contract, internal to its assembly because it has no access modifier, for listing, reporting
 * and deleting comments on a catalog node. Every operation is a JSON POST that returns a
 * ProductReviewResult. Report and delete identify a comment by entity type, node id and comment
 * id.
 */
namespace EPiServer.Business.WineStore.Services
{
    using EPiServer.Business.Commerce.Services;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using EPiServer.Business.WineStore.Objects;

    [ServiceContract]
    interface IRegionCommentService
    {
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        ProductReviewResult GetCommentList(int catalogNodeId);

        /// <summary>
        /// WCF's JSON serializer reads the CommentEntityType enum as its numeric value, so clients
        /// send a number for entityType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        ProductReviewResult ReportComment(CommentEntityType entityType, int catalogNodeId, int commentId, string reportDescription);

        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        ProductReviewResult DeleteComment(CommentEntityType entityType, int catalogNodeId, int commentId);
    }
}
