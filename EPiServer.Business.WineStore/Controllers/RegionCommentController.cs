/*
 * Fetches the latest comments tagged with a catalog node and returns them as reviews, each with a
 * shortened body and a product page link. CreateCommentQuery builds a newest-first query for
 * comments that carry the node's tag. GetComments runs that query through a CommentController with
 * a limit, which is three when none is given. The comment handler and ReviewHelper are injected,
 * and the parameterless constructor uses CommentHandler.Instance.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Business.Commerce;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Common.Comments;
using EPiServer.Common.Queries;
using EPiServer.Common.Security;

namespace EPiServer.Business.WineStore.Controllers
{
    public class RegionCommentController
    {
        /// <summary>
        /// Number of comments returned by the single-argument GetComments.
        /// </summary>
        private const int CommentLimit = 3;
        /// <summary>
        /// Maximum HtmlBody length handed to ToShorten for each review.
        /// </summary>
        private const int CommentLengthLimit = 150;

        private CommentHandler _commentHandler;
        private ReviewHelper _reviewHelper;

        public RegionCommentController(CommentHandler commentHandler, ReviewHelper reviewHelper)
        {
            _commentHandler = commentHandler;
            _reviewHelper = reviewHelper;
        }

        public RegionCommentController()
            :this(CommentHandler.Instance, new ReviewHelper())
        {}

        public ProductReviewResult GetComments(int catalogNodeId)
        {
            return GetComments(catalogNodeId, CommentLimit);
        }

        /// <summary>
        /// A node id of zero or less yields a successful, empty result without querying. Otherwise
        /// IsSuccess reflects only whether the lookup returned a collection. When that collection
        /// is empty, Items is not assigned here.
        /// </summary>
        public virtual ProductReviewResult GetComments(int catalogNodeId, int limit)
        {
            ProductReviewResult result = new ProductReviewResult();
            if (catalogNodeId <= 0)
            {
                result.IsSuccess = true;
                result.Items = new List<ProductReview>();
                return result;
            }

            var commentsResults = new CommentController(_commentHandler).GetLatestReviews(CreateCommentQuery(catalogNodeId), limit, catalogNodeId);
            result.IsSuccess = (commentsResults != null);
            if (commentsResults != null && commentsResults.Count > 0)
            {
                var items = commentsResults.Select(item =>
                             new ProductReview(item.ToSerializable())
                             {
                                 ProductPageLink = _reviewHelper.GetProductPageLink(item)
                             }).ToList();

                // Shortening runs after projection, so it applies to the converted HtmlBody of
                // every review.
                items.ForEach(c => { c.HtmlBody = c.HtmlBody.ToShorten(CommentLengthLimit, false); });

                result.Items = items;
            }

            return result;
        }

        /// <summary>
        /// The Created criterion exists so it can act as the sort key, with the newest comments
        /// first. The tag criterion matches comments whose tags include the name of the
        /// CatalogNodeTag built from catalogNodeId.
        /// </summary>
        public virtual CommentQuery CreateCommentQuery(int catalogNodeId)
        {
            var commentQuery = new CommentQuery()
            {
                Created = new DateTimeCriterion()
            };
            commentQuery.OrderBy.Add(new CriterionSortOrder(commentQuery.Created, EPiServer.Common.Sorting.SortingDirection.Descending));

            var tagCriterion = new TagCriterion();
            tagCriterion.Name = new StringCriterion();
            tagCriterion.Name.Includes = new StringInCriterion();
            tagCriterion.Name.Includes.Values.Add(new CatalogNodeTag(catalogNodeId).Name);

            var entityTag = new EntityTagCriterion();
            entityTag.Tag = tagCriterion;

            commentQuery.Tags = new TagCollectionCriterion();
            commentQuery.Tags.Containing = new MultipleEntityTagCriterion();
            commentQuery.Tags.Containing.AddTag(entityTag);

           return commentQuery;
        }
    }
}
