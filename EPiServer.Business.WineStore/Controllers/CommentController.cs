/*
 * Returns the newest reviews for a catalog node or the main page by merging approved comments with
 * pending comments the current user is allowed to see. Each query is registered with
 * CommentQueryCacheController so its cached results can be evicted when a comment changes. The
 * caller's query is deep-copied before use, because the approved and pending lookups each
 * overwrite the Status criterion on the query they receive.
 */
namespace EPiServer.Business.WineStore.Controllers
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.IO;
    using Common.Queries;
    using Helpers;
    using Common.Comments;
    using Common;

    /// <summary>
    /// Provide features for comment.
    /// </summary>
    public class CommentController
    {
        private RoleHelper _roleHelper;
        private CommentHandler _commentHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentController" /> class.
        /// </summary>
        /// <param name="roleHelper">The <see cref="RoleHelper" />.</param>
        /// <param name="commentHandler">The comment handler.</param>
        public CommentController(RoleHelper roleHelper, CommentHandler commentHandler)
        {
            _roleHelper = roleHelper;
            _commentHandler = commentHandler;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentController" /> class.
        /// </summary>
        /// <param name="commentHandler">The comment handler.</param>
        public CommentController(CommentHandler commentHandler) :
                this(new RoleHelper(), commentHandler)
        { }

        /// <summary>
        /// Forces the query to Active status, fetches page 1 with up to maxNumberOfItem results,
        /// then records the query as the approved query for this node.
        /// </summary>
        private CommentCollection GetLatestApprovedReviews(CommentQuery query, int maxNumberOfItem, int catalogNodeId)
        {
            query.Status = new EntityStatusCriterion { Value = EntityStatus.Active };

            var reviews = _commentHandler.GetQueryResult(query, 1, maxNumberOfItem);

            // Registration happens after the fetch, so this query's cached result can later be
            // evicted through the cache controller.
            CommentQueryCacheController.Instance.AddApprovedQuery(query, catalogNodeId);

            return reviews;
        }

        /// <summary>
        /// Returns an empty collection when the current user fails validation; otherwise it queries
        /// Pending comments.
        /// </summary>
        private CommentCollection GetLatestPendingReviewsByUser(CommentQuery query, int maxNumberOfItem, int catalogNodeId)
        {
            if (!_roleHelper.CurrentUserValidation())
            {
                return new CommentCollection();
            }

            query.Status = new EntityStatusCriterion { Value = EntityStatus.Pending };

            // Non-admins only see their own pending comments, filtered by email, and an empty
            // email is used when there is no current user. Admins see all pending comments.
            if (!_roleHelper.IsAdmin())
            {
                query.Author = new EPiServer.Common.Queries.AuthorCriterion()
                                   {
                                       Email = new EPiServer.Common.Queries.StringCriterion()
                                                   {
                                                       Value = _roleHelper.CurrentUser == null ? string.Empty : _roleHelper.CurrentUser.EMail
                                                   }
                                   };
            }

            var reviews = _commentHandler.GetQueryResult(query, 1, maxNumberOfItem);

            var userEmail = _roleHelper.CurrentUser == null ? string.Empty : _roleHelper.CurrentUser.EMail;

            // The admin flag is passed along so that every admin's query is stored under one
            // shared key.
            CommentQueryCacheController.Instance.AddPendingQuery(userEmail, query, _roleHelper.IsAdmin(), catalogNodeId);
            
            return reviews;
        }

        /// <summary>
        /// Gets the latest reviews of a catalog node or main page
        /// </summary>
        /// <param name="query">The CommentQuery, for example: Country, IP Address.</param>
        /// <param name="maxNumberOfItem">The maximum number of item to query.</param>
        /// <param name="catalogNodeId">The catalog node id.</param>
        /// <returns>Collection of comment</returns>
        public virtual Collection<IComment> GetLatestReviews(CommentQuery query, int maxNumberOfItem, int catalogNodeId)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query", "Comment query cannot be null");
            }
            // The copy must be taken before GetLatestApprovedReviews sets Status to Active on the
            // original, so the pending query starts from the caller's criteria.
            var pendingReviewQuery = DeepClone(query);
            var approvedReviews = GetLatestApprovedReviews(query, maxNumberOfItem, catalogNodeId);
            var pendingReviews = GetLatestPendingReviewsByUser(pendingReviewQuery, maxNumberOfItem, catalogNodeId);
            // Union drops duplicates, and the merged list is sorted newest first and cut back to
            // the limit. With a limit of 5, up to 5 approved and 5 pending comments become at most
            // 10, and the newest 5 are kept.
            var result = approvedReviews.Union(pendingReviews).OrderByDescending(a => a.Created).Take(maxNumberOfItem).ToList();

            return new Collection<IComment>(result);
        }
        
        /// <summary>
        /// Copies the object through a BinaryFormatter round trip in memory; the type must be
        /// serializable, or Serialize throws SerializationException.
        /// </summary>
        private static T DeepClone<T>(T obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(ms, obj);
                ms.Position = 0;

                return (T)formatter.Deserialize(ms);
            }
        }

    }
}
