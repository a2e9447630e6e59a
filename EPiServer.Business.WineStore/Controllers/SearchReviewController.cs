/*
 * Finds approved review comments whose body, author name or header contains a keyword, and returns
 * one page of them as ProductReview objects. Search checks the paging arguments, then
 * SearchComments gathers every match through GetAllComments, counts them, and skips and takes the
 * requested page. Each of the three field searches builds a CommentQuery around
 * CustomWildcardStringInCriterion, which renders the keyword as an SQL LIKE pattern with % on both
 * sides. Converted reviews get a product page link from ReviewHelper and a body shortened with
 * CommentLengthLimit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using log4net;
using EPiServer.Business.Commerce;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.Commerce.Services;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Common;
using EPiServer.Common.Comments;
using Comment = EPiServer.Business.Commerce.Services.Comment;
using EPiServer.Common.Queries;

namespace EPiServer.Business.WineStore.Controllers
{
    public class SearchReviewController
    {
        /// <summary>
        /// Limit passed to ToShorten for every review body returned by Search.
        /// </summary>
        private const int CommentLengthLimit = 150;

        private readonly QueryHandler _queryHandler;
        private readonly CommentHandler _commentHandler;

        /// <summary>
        /// Helper to get page links
        /// </summary>
        private readonly ReviewHelper _reviewHelper;
        /// <summary>
        /// Turns a library IComment into the serializable Comment wrapped by ProductReview; it is
        /// injectable so the conversion can be replaced.
        /// </summary>
        private Func<IComment, Comment> _toSerializable;

        private static readonly ILog _log = LogManager.GetLogger(typeof(SearchReviewController));

        /// <summary>
        /// Constructor of search controller
        /// </summary>
        public SearchReviewController()
            : this(QueryHandler.Instance, CommentHandler.Instance, new ReviewHelper(), ExtensionMethods.ToSerializable)
        {
        }

        /// <summary>
        /// Overloaded constructor of search controller
        /// 
        /// Usefull while unit testing
        /// </summary>
        /// <param name="reviewHelper"></param>
        public SearchReviewController(ReviewHelper reviewHelper)
            : this(QueryHandler.Instance, CommentHandler.Instance, reviewHelper, ExtensionMethods.ToSerializable)
        {

        }


        /// <summary>
        /// Overloaded constructor of search controller
        /// 
        /// Usefull while unit testing
        /// </summary>
        /// <param name="queryHandler"></param>
        /// <param name="commentHandler"></param>
        /// <param name="reviewHelper"></param>
        /// <param name="toSerializable"> A function to convert IComment(EPi object) into its serializable form</param>
        public SearchReviewController(QueryHandler queryHandler, CommentHandler commentHandler, ReviewHelper reviewHelper, Func<IComment, Comment> toSerializable)
        {
            _queryHandler = queryHandler;
            _commentHandler = commentHandler;
            _reviewHelper = reviewHelper;
            _toSerializable = toSerializable;

        }

        /// <summary>
        /// Search Reviews 
        /// </summary>
        /// <param name="startingRecord"> Starting index to retrieve</param>
        /// <param name="recordsToRetrieve"> Number of records to retrieve</param>
        /// <param name="keyword"> Search Keyword </param>
        /// <returns>ProductReviewSearchResult</returns>
        public virtual ProductReviewSearchResult Search(int startingRecord, int recordsToRetrieve, string keyword)
        {
            // Both checks run before the keyword test, so invalid paging throws even when the
            // keyword is empty.
            if (startingRecord < 0)
            {
                throw new ArgumentOutOfRangeException("startingRecord", "Starting record can not be negative");
            }

            if (recordsToRetrieve <= 0)
            {
                throw new ArgumentOutOfRangeException("recordsToRetrieve", "Number of record to retrieve must be positive");
            }

            var searchResult = new ProductReviewSearchResult
            {
                IsSuccess = true,
                Items = new List<ProductReview>()
            };

            // This stays 0 for a null or empty keyword, so such a search returns no items and a
            // TotalCount of 0.
            int totalItems = 0;

            if (!string.IsNullOrEmpty(keyword))
            {
                IEnumerable<IComment> comments = SearchComments(keyword, startingRecord, recordsToRetrieve,out totalItems);

                if (comments != null && totalItems > 0)
                {
                    List<ProductReview> convertedComments =
                        comments.Select(
                            item =>
                            new ProductReview(_toSerializable(item))
                            {
                                ProductPageLink = _reviewHelper.GetProductPageLink(item)
                            }).ToList();

                    // Every returned body is passed through ToShorten with the 150 limit.
                    convertedComments.ForEach(c => c.Body = c.Body.ToShorten(CommentLengthLimit, false));

                    searchResult.Items = convertedComments;
                }
            }

            // TotalCount counts all matches, not just this page; SearchAllController reads it from
            // a one-record query to size the review source.
            searchResult.TotalCount = totalItems;

            return searchResult;
        }

        /// <summary>
        /// Paging is done in memory: all matches are collected and totalItems gets their full count
        /// before startingRecord items are skipped and recordsToRetrieve are taken. Example: 7
        /// matches with start 5 and take 5 give totalItems 7 and two comments.
        /// </summary>
        private IEnumerable<IComment> SearchComments(string keyword, int startingRecord, int recordsToRetrieve, out int totalItems)
        {
            IEnumerable<IComment> comments = GetAllComments(keyword);

            totalItems = comments.Count();
            return comments.Skip(startingRecord).Take(recordsToRetrieve);
        }

        /// <summary>
        /// Body matches come first, then author matches, then header matches. Union keeps that
        /// order and drops a comment already seen (by IComment's default equality), so a comment
        /// matching several fields appears once.
        /// </summary>
        private IEnumerable<IComment> GetAllComments(string keyword)
        {
            IEnumerable<IComment> allComments = SearchCommentByBody(keyword);
            allComments = allComments.Union(SearchCommentByAuthor(keyword)).Union(SearchCommentByHeader(keyword));

            return allComments;
        }

        /// <summary>
        /// Gets Comments with keyword in its body
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        private IEnumerable<IComment> SearchCommentByBody(string keyword)
        {
            // An ApplicationException from the query is logged and turned into an empty list, so
            // the other two field searches still contribute results.
            try
            {
                // Only comments with Approved status match, and the single keyword value produces
                // a single LIKE clause.
                var bodyQuery = new CommentQuery
                {
                    Body = new StringCriterion
                    {
                        Includes = new CustomWildcardStringInCriterion
                        {
                            Values = { keyword }
                        }
                    },
                    Status = new EntityStatusCriterion
                    {
                        Value = EntityStatus.Approved
                    }
                };

                // The cached result for this query is removed before reading, so GetQueryResult
                // does not hand back an earlier cached answer for the same criteria.
                _queryHandler.RemoveQueryResultCache(bodyQuery);
                return _commentHandler.GetQueryResult(bodyQuery);
            }
            catch (ApplicationException ex)
            {
                _log.Error(string.Format(CultureInfo.CurrentUICulture, "Error when searching comment body, keyword was '{0}'", keyword), ex);
                return new List<IComment>();
            }
        }

        /// <summary>
        /// Gets comments with keyword in its header
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        private IEnumerable<IComment> SearchCommentByHeader(string keyword)
        {
            try
            {
                // Same as the body search, but matched against the comment header.
                var headerQuery = new CommentQuery
                {
                    Header = new StringCriterion
                    {
                        Includes = new CustomWildcardStringInCriterion
                        {
                            Values = { keyword }
                        }
                    },
                    Status = new EntityStatusCriterion
                    {
                        Value = EntityStatus.Approved
                    }
                };

                _queryHandler.RemoveQueryResultCache(headerQuery);
                return _commentHandler.GetQueryResult(headerQuery);
            }
            catch (ApplicationException ex)
            {
                _log.Error(string.Format(CultureInfo.CurrentUICulture, "Error when searching comment header, keyword was '{0}'", keyword), ex);
                return new List<IComment>();
            }
        }

        /// <summary>
        /// Gets comments with keyword in its author name
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        private IEnumerable<IComment> SearchCommentByAuthor(string keyword)
        {
            try
            {
                // The wildcard match is nested under the author's Name.
                var authorQuery = new CommentQuery
                {
                    Author = new AuthorCriterion
                    {
                        Name = new StringCriterion
                        {
                            Includes = new CustomWildcardStringInCriterion
                            {
                                Values = { keyword }
                            }
                        }
                    },
                    Status = new EntityStatusCriterion
                    {
                        Value = EntityStatus.Approved
                    }
                };

                _queryHandler.RemoveQueryResultCache(authorQuery);
                return _commentHandler.GetQueryResult(authorQuery);
            }
            catch (ApplicationException ex)
            {
                _log.Error(string.Format(CultureInfo.CurrentUICulture, "Error when searching comment author, keyword was '{0}'", keyword), ex);
                return new List<IComment>();
            }
        }
    }

    /// <summary>
    /// Alternative to StringInCriterion for wildcard queries. 
    /// </summary>
    /// <example>
    /// <samp>MyQuery.Property = new StringCriterion { Includes =  new CustomWildcardStringInCriterion { Values = { "foo" } } };</samp>
    /// </example>
    public class CustomWildcardStringInCriterion : StringInCriterion
    {
        /// <summary>
        /// The default puts % on both ends, giving a contains match, unless a caller sets
        /// WildcardType.
        /// </summary>
        public CustomWildcardStringInCriterion()
        {
            WildcardType = WildCardType.BothStartsAndEnds;
        }

        /// <summary>
        /// Gets the query.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>System.String.</returns>
        public override string GetQuery(string propertyName)
        {
            // With no values there is no clause at all, and an empty string is returned instead of
            // "()".
            if (Values == null || Values.Count == 0)
            {
                return string.Empty;
            }
            // The column text comes from the parent query's AssignedPropertyPath.
            var property = ParentQuery.AssignedPropertyPath;

            var orBuilder = new System.Text.StringBuilder();
            orBuilder.Append("(");
            // Example with Values {"red", "o'k"} and property path P: (P LIKE '%red%'
            // {OrOperation} P LIKE '%o''k%').
            foreach (var val in Values)
            {
                // Right after "(" the length is 1, so the OR separator is written only before the
                // second and later clauses.
                if (orBuilder.Length > 1)
                {
                    orBuilder.AppendFormat(" {0} ", OrOperation);
                }
                orBuilder.AppendFormat("{0} LIKE {1}", property, FormatValue(val));
            }
            orBuilder.Append(")");
            return orBuilder.ToString();
        }

        protected override string FormatValue(string val)
        {
            // Wildcards are added first, then every single quote is doubled, and the result is
            // wrapped in single quotes to form an SQL string literal.
            return string.Format(CultureInfo.InvariantCulture, "'{0}'", GetWildcardValue(val, WildcardType).Replace("'", "''"));
        }

        /// <summary>
        /// None returns the value unchanged; StartsWith puts % in front, EndsWith puts it behind,
        /// and BothStartsAndEnds puts it on both sides.
        /// </summary>
        protected virtual string GetWildcardValue(string value, WildCardType wildcardType)
        {
            if (wildcardType == WildCardType.None)
            {
                return value;
            }

            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            if (wildcardType == WildCardType.BothStartsAndEnds || wildcardType == WildCardType.StartsWith)
            {
                builder.Append("%");
            }

            builder.Append(value);

            if (wildcardType == WildCardType.BothStartsAndEnds || wildcardType == WildCardType.EndsWith)
            {
                builder.Append("%");
            }

            return builder.ToString();
        }

        /// <summary>
        /// Gets the <see cref="WildCardType"/> to use when combining the <see cref="P:Values"/>.
        /// Default: <see cref="WildCardType.BothStartsAndEnds"/>
        /// </summary>
        public WildCardType WildcardType
        {
            get
            {
                // The setting is stored as a named parameter of the criterion and read back
                // through GetParameterValue.
                return GetParameterValue<WildCardType>("WildCardType");
            }
            set
            {
                SetParameterValue("WildCardType", value);
            }
        }
    }
}
