// Stand-in for the commerce vendor library (EPiServer.Business.Commerce.Services): comment and rating services of products.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using EPiServer.Business.Commerce.DynamicEntities;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Common;
using EPiServer.Common.Comments;
using EPiServer.Common.Reporting;
using EPiServer.Common.Rating;
using EPiServer.Common.Security;
using EPiServer.Common.Settings;

namespace EPiServer.Business.Commerce.Services
{
    public class ProductCommentResult
    {
        public bool IsSuccess { get; set; }
        public IEnumerable<Comment> Items { get; set; }
    }

    /// <summary>Comments of products for the signed-in community user (DefaultSecurity.CurrentUser).</summary>
    public class ProductComment
    {
        /// <summary>
        /// Comments on the entity (entry id as text) of the page with the given guid, newest first: the approved ones,
        /// and those awaiting approval when the current user is their author or an administrator. IsSuccess is false
        /// (with no items) when the id is not a number.
        /// </summary>
        public virtual ProductCommentResult GetCommentList(CommentEntityType entityType, string entityId, Guid pageId)
        {
            int catalogEntryId;
            if (!int.TryParse(entityId, NumberStyles.Integer, CultureInfo.CurrentCulture, out catalogEntryId))
            {
                return new ProductCommentResult { IsSuccess = false, Items = new List<Comment>() };
            }
            var entity = ProductEntityHandler.GetProductEntity(pageId, catalogEntryId);
            if (entity == null)
            {
                return new ProductCommentResult { IsSuccess = true, Items = new List<Comment>() };
            }
            var user = DefaultSecurity.CurrentUser;
            var statuses = new List<string> { "[Status] = " + ((int)EntityStatus.Approved).ToString(CultureInfo.InvariantCulture) };
            if (user != null)
            {
                var pending = "[Status] = " + ((int)EntityStatus.Pending).ToString(CultureInfo.InvariantCulture);
                statuses.Add(user.IsAdmin() ? pending : pending + " AND [Author.Email] = " + CommunityData.Quote(user.EMail));
            }
            var filter = "[CommentedEntity.ID] = " + entity.CatalogEntryId.ToString(CultureInfo.InvariantCulture) +
                         " AND (" + CommunityData.Combine(statuses, "OR") + ")";
            var items = CommentHandler.Instance.Find(filter).Select(c => c.ToSerializable()).ToList();
            return new ProductCommentResult { IsSuccess = true, Items = items };
        }

        /// <summary>Deletes the comment when the current user is its author or an administrator
        /// (UnauthorizedAccessException otherwise); an unknown id is ignored.</summary>
        public virtual void DeleteComment(CommentEntityType entityType, int commentId)
        {
            var comment = CommentHandler.Instance.GetComment(commentId);
            if (comment == null)
            {
                return;
            }
            var user = DefaultSecurity.CurrentUser;
            if (user == null || !user.HasRemoveAccessRights(comment))
            {
                throw new UnauthorizedAccessException("The current user may not delete comment " + commentId.ToString(CultureInfo.InvariantCulture) + ".");
            }
            CommentHandler.Instance.RemoveComment(comment);
        }

        /// <summary>Files an abuse report on the comment by the current user (UnauthorizedAccessException for an
        /// anonymous visitor); an unknown id is ignored.</summary>
        public virtual void ReportComment(CommentEntityType entityType, int commentId, string reportDescription)
        {
            var user = DefaultSecurity.CurrentUser;
            if (user == null)
            {
                throw new UnauthorizedAccessException("Only a signed-in user may report a comment.");
            }
            var comment = CommentHandler.Instance.GetComment(commentId);
            if (comment == null)
            {
                return;
            }
            ReportHandler.Instance.AddReport(new Report(comment, new UserAuthor(user), reportDescription));
        }
    }

    public class RatingMessage
    {
        public double AverageValue { get; set; }
        public int NumberOfVotes { get; set; }
    }

    /// <summary>The rating service of products (~/Services/ProductRating.svc), for the signed-in community user.</summary>
    [ServiceContract]
    public class ProductRating
    {
        /// <summary>Average rating and number of votes of a catalog entry (page guid as text, catalog entry id);
        /// 0 and 0 for an entry nobody rated. ArgumentException when pageId is not a guid.</summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        public virtual RatingMessage GetRatingValue(string pageId, int catalogEntryId)
        {
            var message = new RatingMessage();
            var entity = ProductEntityHandler.GetProductEntity(PageGuid(pageId), catalogEntryId);
            if (entity != null)
            {
                double average;
                int count;
                RatingHandler.Instance.GetSummary(entity, out average, out count);
                message.AverageValue = average;
                message.NumberOfVotes = count;
            }
            return message;
        }

        /// <summary>Records the current user's rating (1 to 5) of the catalog entry, replacing the user's earlier one, and
        /// returns the entry's new rating. UnauthorizedAccessException for an anonymous visitor, ArgumentException for
        /// a page guid or entry that gives no product.</summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        public virtual RatingMessage SetRatingValue(string pageId, int catalogEntryId, int ratingValue)
        {
            var user = DefaultSecurity.CurrentUser;
            if (user == null)
            {
                throw new UnauthorizedAccessException("Only a signed-in user may rate a product.");
            }
            var entity = ProductEntityHandler.GetProductEntity(PageGuid(pageId), catalogEntryId);
            if (entity == null)
            {
                throw new ArgumentException("No product for entry " + catalogEntryId.ToString(CultureInfo.InvariantCulture) + ".", "catalogEntryId");
            }
            RatingHandler.Instance.Rate(entity, new UserAuthor(user), ratingValue);
            return GetRatingValue(pageId, catalogEntryId);
        }

        private static Guid PageGuid(string pageId)
        {
            Guid pageGuid;
            if (!Guid.TryParse(pageId, out pageGuid))
            {
                throw new ArgumentException("Not a page guid: '" + pageId + "'.", "pageId");
            }
            return pageGuid;
        }
    }
}
