// Stand-in for the commerce vendor library (EPiServer.Business.Commerce.Services): comment and rating services of products.
using System;
using System.Collections.Generic;

namespace EPiServer.Business.Commerce.Services
{
    public class ProductCommentResult
    {
        public bool IsSuccess { get; set; }
        public IEnumerable<Comment> Items { get; set; }
    }

    public class ProductComment
    {
        /// <summary>Comments on the entity (entry id as text) of the page with the given guid.</summary>
        public virtual ProductCommentResult GetCommentList(CommentEntityType entityType, string entityId, Guid pageId)
        {
            throw new NotImplementedException();
        }

        public virtual void DeleteComment(CommentEntityType entityType, int commentId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Files an abuse report on the comment.</summary>
        public virtual void ReportComment(CommentEntityType entityType, int commentId, string reportDescription)
        {
            throw new NotImplementedException();
        }
    }

    public class RatingMessage
    {
        public double AverageValue { get; set; }
        public int NumberOfVotes { get; set; }
    }

    public class ProductRating
    {
        /// <summary>Average rating and number of votes of a catalog entry (page guid as text, catalog entry id).</summary>
        public virtual RatingMessage GetRatingValue(string pageId, int catalogEntryId)
        {
            throw new NotImplementedException();
        }
    }
}
