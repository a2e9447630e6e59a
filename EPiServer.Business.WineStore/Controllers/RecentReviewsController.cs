using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using EPiServer.Business.Commerce;
using EPiServer.Business.Commerce.DynamicEntities;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.Commerce.Services;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.Services;
using EPiServer.Common;
using EPiServer.Common.Comments;
using EPiServer.Common.Queries;
using EPiServer.Common.Rating;
using EPiServer.Common.Reporting;
using EPiServer.Common.Security;
using EPiServer.Common.Settings;
using EPiServer.Common.Sorting;
using EPiServer.Common.Tags;
using EPiServer.Common.Content;
using EPiServer.Core;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Dto;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Customers;
using EPiServer.Data;
using Comment = EPiServer.Business.Commerce.Services.Comment;

namespace EPiServer.Business.WineStore.Controllers
{
    /// <summary>
    /// Gets recent reviews of a product
    /// </summary>
    public class RecentReviewsController
    {
        /// <summary>
        /// At most two non-expert reviews are kept per product outside view-all mode.
        /// </summary>
        public const int UserCommentsLimit = 2;
        /// <summary>
        /// At most one expert review is kept per product outside view-all mode; it is always placed
        /// before the user reviews.
        /// </summary>
        public const int ExpertCommentsLimit = 1;
        /// <summary>
        /// Page size for the My Profile and company review lists when view-all mode is off; the
        /// query asks for page 1 only.
        /// </summary>
        public const int ReviewsPageSize = 3;

        public int CatalogNodeId { get; set; }

        private RoleHelper _roleHelper;
        private CommentHandler _commentHandler;
        private ProductHelper _productHelper;

        /// <summary>
        /// Held as delegates so the parametered constructor can replace product lookup and
        /// serialization.
        /// </summary>
        private Func<IComment, ProductOverview> _getProductOverview;
        private Func<IComment, Comment> _getCommentSerializable;

        /// <summary>
        /// Create an instance of RecentReviewsController with default constructor
        /// </summary>
        public RecentReviewsController()
        {
            // The default constructor binds the delegates to this class's own methods, so
            // subclasses overriding GetProductOverview are still honoured.
            _roleHelper = new RoleHelper();
            _commentHandler = CommentHandler.Instance;
            _productHelper = new ProductHelper();
            _getProductOverview = GetProductOverview;
            _getCommentSerializable = GetCommentSerializable;
        }

        /// <summary>
        /// Create an instance of RecentReviewsController with parametered constructor
        /// This constructor is surround for unit testing
        /// </summary>
        /// <param name="roleHelper">RoleHelper param</param>
        public RecentReviewsController(RoleHelper roleHelper)
        {
            // Only the role helper is set here; the comment handler, product helper and delegates
            // stay null, so only members that use the role helper alone can be called on such an
            // instance.
            _roleHelper = roleHelper;
        }

        /// <summary>
        /// Create an instance of RecentReviewsController with parametered constructor
        /// This constructor is surround for unit testing
        /// </summary>
        /// <param name="roleHelper">RoleHelper param</param>
        /// <param name="commentHandler">CommentHandler param</param>
        /// <param name="productHelper">ProductHelper param</param>
        /// <param name="getProductOverview">Method to get ProductOverview object</param>
        /// <param name="getCommentSerializable">Method to get serializable Comment object</param>
        public RecentReviewsController(RoleHelper roleHelper, CommentHandler commentHandler, ProductHelper productHelper, Func<IComment, ProductOverview> getProductOverview, Func<IComment, Comment> getCommentSerializable)
        {
            _roleHelper = roleHelper;
            _commentHandler = commentHandler;
            _productHelper = productHelper;
            _getProductOverview = getProductOverview;
            _getCommentSerializable = getCommentSerializable;
        }

        /// <summary>
        /// Returns the value whether the comment is pending or not
        /// </summary>
        /// <param name="comment">Comment object</param>
        /// <returns>Pending or not</returns>
        protected virtual bool IsPending(RecentReview comment)
        {
            if (comment != null && comment.Status == EntityStatus.PendingApproval)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method return an enitiy object
        /// </summary>
        /// <param name="pageId">Page id (Type: Guid)</param>
        /// <param name="entryId">Entry id (Type: Int)</param>
        /// <returns>ProductEntity object</returns>
        protected virtual ProductEntity GetProductEntityData(Guid pageId, int entryId)
        {
            return ProductEntityHandler.GetProductEntity(pageId, entryId);
        }

        /// <summary>
        /// Gets user by user name
        /// </summary>
        /// <param name="authorName">User name</param>
        /// <returns>User object</returns>
        protected virtual IUser GetUserByUserNameData(string authorName)
        {
            return DefaultSecurity.GetUserByUserName(authorName);
        }

        /// <summary>
        /// This method return a rating object
        /// </summary>
        /// <param name="productEntity">Product entity object</param>
        /// <param name="author">Author object</param>
        /// <returns>Rating object</returns>
        protected virtual IRating GetRatingData(ProductEntity productEntity, IUser author)
        {
            return RatingHandler.Instance.GetRating(productEntity, new UserAuthor(author));
        }

        /// <summary>
        /// Gets rating value
        /// </summary>
        /// <param name="comment">Comment object</param>
        /// <param name="pageId">Page id</param>
        /// <param name="entry">Catalog entry data</param>
        /// <returns>Rating value</returns>
        protected virtual double GetRatingValue(Comment comment, Guid pageId, CatalogEntryDto entry)
        {
            // Any missing piece yields a rating of 0 rather than an exception, so a review without
            // a rating still displays.
            if (comment == null
                || entry == null
                || entry.CatalogEntry.Count() == 0)
            {
                return 0;
            }

            // Only the first catalog entry of the DTO is used to find the product entity.
            ProductEntity productEntity = GetProductEntityData(pageId, entry.CatalogEntry[0].CatalogEntryId);
            if (productEntity == null)
            {
                return 0;
            }

            // The author is looked up by name, so a renamed or removed account yields no rating.
            IUser author = GetUserByUserNameData(comment.AuthorName);

            if (author == null)
            {
                return 0;
            }

            IRating rating = GetRatingData(productEntity, author);
            if (rating == null)
            {
                return 0;
            }

            return rating.RatingValue;
        }

        /// <summary>
        /// Gets comments list
        /// </summary>
        /// <param name="entityType">Comment entity type</param>
        /// <param name="entryId">Entry id</param>
        /// <param name="pageId">Page id</param>
        /// <returns>ProductCommentResult object</returns>
        protected virtual ProductCommentResult GetCommentList(CommentEntityType entityType, string entryId, Guid pageId)
        {
            return new ProductComment().GetCommentList(entityType, entryId, pageId);
        }

        /// <summary>
        /// This method return a guid
        /// </summary>
        /// <param name="productCode">product code</param>
        /// <returns>guid object</returns>
        protected virtual Guid GetGuid(string productCode)
        {
            return new ProductHelper().GetProductGuid(productCode);
        }

        /// <summary>
        /// This method return an entry object
        /// </summary>
        /// <param name="productCode">product code</param>
        /// <returns>entry object</returns>
        protected virtual CatalogEntryDto GetEntry(string productCode)
        {
            return CatalogContext.Current.GetCatalogEntryDto(productCode);
        }

        /// <summary>
        /// Check user is Admin or Owner
        /// </summary>
        /// <param name="authorId">The authorId of review</param>
        /// <returns>True/False</returns>
        protected virtual bool IsAdminOrOwner(int authorId)
        {
            return _roleHelper.IsAdminOrOwner(authorId);
        }

        /// <summary>
        /// Return RecentReview instance
        /// </summary>
        private RecentReview GetReviewData(Comment comment, Guid pageId, CatalogEntryDto entryDto)
        {
            // Must be built from the comment first; the remaining fields are derived from the new
            // RecentReview.
            RecentReview item = new RecentReview(comment);
            item.IsPending = IsPending(item);
            item.IsExpertReview = _roleHelper.IsCommerceExpert(item.AuthorName);
            // The rating is scaled by ten, rounded by GetRound05AverageRated, then printed with at
            // least two digits; a rating of 0.35 becomes 3.5 before rounding, and 0 prints as
            // "00".
            item.RatingValue = string.Format(CultureInfo.CurrentCulture, "{0:00}", (GetRatingValue(item, pageId, entryDto) * 10).GetRound05AverageRated());
            item.PostdateString = string.Format(CultureInfo.CurrentCulture, "{0:MMMM yyyy}", item.Postdate);
            item.IsAdminOrOwner = IsAdminOrOwner(item.AuthorId);
            // Reporting is offered only to a logged-in user who is neither an admin nor the
            // review's author.
            item.IsReportFunctionAllowed = CurrentUserValidation() && !item.IsAdminOrOwner;
            return item;
        }

        /// <summary>
        /// Return RecentReview list
        /// </summary>
        /// <param name="isViewAllMode">indicates that the current mode is view all or not</param>
        /// <param name="commentList">effective comment list</param>
        private List<RecentReview> GetRecentReviewsList(ProductCommentResult commentList, bool isViewAllMode, Guid pageId, CatalogEntryDto entryDto)
        {
            List<RecentReview> expertComments = new List<RecentReview>();
            List<RecentReview> userComments = new List<RecentReview>();
            bool expertFlag;

            // Items arrive newest first, so the kept reviews are the most recent of each kind.
            foreach (Comment comment in commentList.Items)
            {
                // Expert status is looked up per comment; GetReviewData looks it up again for each
                // kept review.
                expertFlag = _roleHelper.IsCommerceExpert(comment.AuthorName);

                // Once the expert quota is met, further expert reviews are skipped, but the loop
                // carries on looking for user reviews.
                if (isViewAllMode || expertComments.Count() < ExpertCommentsLimit)
                {
                    if (expertFlag == true)
                    {
                        expertComments.Add(GetReviewData(comment, pageId, entryDto));
                    }
                }
                if (isViewAllMode || userComments.Count() < UserCommentsLimit)
                {
                    if (expertFlag == false)
                    {
                        userComments.Add(GetReviewData(comment, pageId, entryDto));
                    }
                }
                // Stops early only when both quotas are full; if one kind runs short, every
                // comment is still scanned.
                if (!(isViewAllMode) && expertComments.Count() == ExpertCommentsLimit && userComments.Count() == UserCommentsLimit)
                {
                    break;
                }
            }

            return BuildCommentsResult(expertComments, userComments);
        }

        protected virtual ProductOverview GetProductOverview(IComment comment)
        {
            SearchProductService productService = new SearchProductService();
            CatalogEntryResponseGroup responseGroup = new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Variations);

            return GetProduct(comment, productService, responseGroup);
        }

        private static Comment GetCommentSerializable(IComment item)
        {
            return item.ToSerializable();
        }

        /// <summary>
        /// Gets reviews of current My Profile
        /// </summary>
        /// <param name="viewAllMode">indicates whether the return result should contains all reviews or not</param>
        /// <param name="languageCode">The region language code</param>
        /// <returns>ReviewResult object</returns>
        public ReviewsResult GetMyProfileReviews(bool viewAllMode, string languageCode)
        {
            ReviewsResult reviewResult = new ReviewsResult { IsSuccess = false };

            if (!_roleHelper.CurrentUserValidation())
            {
                return reviewResult;
            }

            // Reviews are matched by the current user's email, so a changed email address hides
            // earlier reviews.
            CommentQuery commentQuery = ReviewHelper.CreateCommentQuery(_roleHelper.CurrentUser.EMail);
            // Without view-all mode only the first page of ReviewsPageSize items is fetched.
            CommentCollection collection = !viewAllMode ? _commentHandler.GetQueryResult(commentQuery, 1, ReviewsPageSize) : _commentHandler.GetQueryResult(commentQuery);
            reviewResult.Items = ToReviewList(collection, languageCode).ToArray();
            reviewResult.IsSuccess = true;

            return reviewResult;
        }

        private List<Review> ToReviewList(CommentCollection commentCollection, string languageCode)
        {
            var result = new List<Review>();
            foreach (IComment item in commentCollection)
            {
                // GetProduct returns null for a product no longer in the catalog; its review is
                // left out.
                var productOverview = _getProductOverview(item);
                if (productOverview == null)
                {
                    continue;
                }
                var review = new Review(_getCommentSerializable(item), UriSupport.ResolveUrlBySettings(productOverview.ProductPageLink), _productHelper.GetRegionPageLink(productOverview.Code, languageCode), _productHelper.GetRegionDisplayName(productOverview.Code));
                // The long date form including the weekday is used here, unlike the month-and-year
                // form on product pages.
                review.PostdateString = string.Format(CultureInfo.CurrentCulture, "{0:dddd d MMMM yyyy}", review.Postdate);
                result.Add(review);
            }
            return result;
        }

        /// <summary>
        ///	Gets comment list for user's company
        /// </summary>
        /// <param name="isViewAllMode">indicates whether the return result should contains all reviews or not</param>
        /// <param name="languageCode">The region language code</param>
        /// <returns>ReviewResult object</returns>
        public virtual ReviewsResult GetCompanyLatestReviews(bool isViewAllMode, string languageCode)
        {
            ReviewsResult reviewResult = new ReviewsResult { IsSuccess = false };

            if (!_roleHelper.CurrentUserValidation())
            {
                return reviewResult;
            }

            // Users without a contact or without an organization get an unsuccessful result rather
            // than an empty list.
            if (CustomerContext.Current.CurrentContact == null || CustomerContext.Current.CurrentContact.ContactOrganization == null)
            {
                return reviewResult;
            }

            var collection = CustomerContext.Current.CurrentContact.ContactOrganization.Contacts;
            // Reviews are gathered for every contact of the user's organization, the current user
            // included.
            var emailList = collection
                .Select(c => c.Email)
                .ToList();

            CommentQuery commentQuery = ReviewHelper.CreateCompanyCommentQuery(emailList);
            // The cached result for this query is dropped first so newly posted or removed
            // colleague reviews show at once.
            QueryHandler.Instance.RemoveQueryResultCache(commentQuery);
            CommentCollection commentCollection = isViewAllMode ? _commentHandler.GetQueryResult(commentQuery) : _commentHandler.GetQueryResult(commentQuery, 1, ReviewsPageSize);
            reviewResult.Items = ToReviewList(commentCollection, languageCode).ToArray();
            reviewResult.IsSuccess = true;
            return reviewResult;
        }

        /// <summary>
        /// Gets recent reviews with product code
        /// </summary>
        /// <param name="productCode">Product code contains in Url</param>
        /// <param name="viewAllMode">indicates whether the return result should contains all reviews or not</param>
        /// <returns>RecentReviewsResult object</returns>
        public RecentReviewsResult GetRecentReviews(string productCode, bool viewAllMode)
        {
            // IsLoggedIn is filled in even when the method returns early, so the page can still
            // offer the posting form.
            RecentReviewsResult reviewResult = new RecentReviewsResult { IsSuccess = false, IsLoggedIn = CurrentUserValidation() };

            if (string.IsNullOrEmpty(productCode))
            {
                return reviewResult;
            }

            Guid pageId = GetGuid(productCode);
            CatalogEntryDto entryDto = GetEntry(productCode);

            if (entryDto == null || entryDto.CatalogEntry.Count() == 0)
            {
                return reviewResult;
            }

            // Comments are fetched by the catalog entry id formatted as text under the current
            // culture.
            ProductCommentResult result = GetCommentList(CommentEntityType.CatalogNode, entryDto.CatalogEntry[0].CatalogEntryId.ToString(CultureInfo.CurrentCulture), pageId);
            if (!result.IsSuccess)
            {
                entryDto.Dispose();
                return reviewResult;
            }

            // Null items are dropped and the rest are sorted newest first, which
            // GetRecentReviewsList relies on to keep the most recent reviews.
            result.Items = result.Items.Where(item => item != null).OrderByDescending(p => p.Postdate);

            reviewResult.Items = GetRecentReviewsList(result, viewAllMode, pageId, entryDto);

            // The DTO is disposed only after GetRecentReviewsList has used it for ratings, or
            // above when the comment lookup fails.
            entryDto.Dispose();
            // An empty list is reported as unsuccessful even though the lookup worked.
            if (reviewResult.Items.Count() > 0)
            {
                reviewResult.IsSuccess = true;
                return reviewResult;
            }
            return reviewResult;

        }

        /// <summary>
        /// Builds the result list with expert comments first, followed by user comments
        /// </summary>
        private static List<RecentReview> BuildCommentsResult(List<RecentReview> expertComments, List<RecentReview> userComments)
        {
            List<RecentReview> result = new List<RecentReview>();
            if (expertComments.Count() > 0)
            {
                result.AddRange(expertComments);
            }
            if (userComments.Count() > 0)
            {
                result.AddRange(userComments);
            }
            // Headers are HTML-encoded in place on the returned objects; each call encodes the
            // objects it has just built.
            result.ForEach(c => c.Header = c.Header.ToHtmlEncoded());
            return result;
        }

        /// <summary>
        /// Get review by comment id
        /// </summary>
        /// <param name="reviewId">Comment id</param>
        /// <returns>IComment object</returns>
        protected virtual IComment GetReview(int reviewId)
        {
            return CommentHandler.Instance.GetComment(reviewId);
        }

        /// <summary>
        /// Checking user has the right to remove a review?
        /// </summary>
        /// <param name="review">IComment object</param>
        /// <returns>Yes/No</returns>
        protected virtual bool HasRemoveAccessRights(IComment review)
        {
            // An anonymous visitor never has the right to remove a review.
            if (DefaultSecurity.CurrentUser == null)
            {
                return false;
            }
            return DefaultSecurity.CurrentUser.HasRemoveAccessRights(review);
        }

        /// <summary>
        /// Remove a review
        /// </summary>
        /// <param name="review">IComment object</param>
        protected virtual void RemoveReview(IComment review)
        {
            CommentHandler.Instance.RemoveComment(review);
        }

        /// <summary>
        /// Delete a review
        /// </summary>
        /// <param name="reviewId">Review id</param>
        /// <returns>RecentReviewsResult object</returns>
        public RecentReviewsResult DeleteReview(int reviewId)
        {
            RecentReviewsResult  reviewResult = new RecentReviewsResult() { IsSuccess = false, IsLoggedIn = CurrentUserValidation()};
            IComment review = GetReview(reviewId);

            // A missing review and a lack of rights both give the same unsuccessful result.
            if (review != null && HasRemoveAccessRights(review))
            {
                RemoveReview(review);
                reviewResult.IsSuccess = true;
            }

            return reviewResult;
        }

        /// <summary>
        /// Create new instance of Report base on entitty
        /// </summary>
        /// <param name="entityToReport">Entity</param>
        /// <param name="author">Author</param>
        /// <param name="reportDescription">Report description</param>
        /// <returns>Report instance</returns>
        protected virtual Report CreateNewReport(IReportableEntity entityToReport, IUser author, string reportDescription)
        {
            return new Report(entityToReport, new UserAuthor(author), reportDescription);
        }

        /// <summary>
        /// Add new report
        /// </summary>
        protected virtual void AddReport(Report report)
        {
            ReportHandler.Instance.AddReport(report);
        }

        /// <summary>
        /// Check current user
        /// </summary>
        protected virtual bool CurrentUserValidation()
        {
            return _roleHelper.CurrentUserValidation();
        }

        /// <summary>
        /// Report a review
        /// </summary>
        /// <param name="reviewId">Review id</param>
        /// <returns>RecentReviewsResult object</returns>
        public RecentReviewsResult ReportReview(int reviewId, string reportDescription)
        {
            RecentReviewsResult reviewResult = new RecentReviewsResult { IsSuccess = false, IsLoggedIn = CurrentUserValidation() };

            if (!reviewResult.IsLoggedIn)
            {
                return reviewResult;
            }

            IComment review = GetReview(reviewId);

            if (review == null)
            {
                return reviewResult;
            }

            // Admins and the review's own author may not report it, matching
            // IsReportFunctionAllowed.
            if (IsAdminOrOwner(review.Author.EntityID))
            {
                return reviewResult;
            }

            Report newReport = CreateNewReport(review, DefaultSecurity.CurrentUser, reportDescription);

            if (newReport == null)
            {
                return reviewResult;
            }

            AddReport(newReport);
            reviewResult.IsSuccess = true;
            return reviewResult;
        }

        /// <summary>
        /// This method returns the collection of most recent review.
        /// </summary>
        /// <returns>The collection of most recent review.</returns>
        public virtual IList<ProductRecentReview> GetRecentReviews(int maxNumberOfItem, CommentHandler commentHandler, SearchProductService productService, CatalogEntryResponseGroup responseGroup)
        {
            // Zero or negative counts return an empty list before the handler is checked, so a
            // null handler is allowed in that case.
            if (maxNumberOfItem <= 0)
            {
                return new List<ProductRecentReview>();
            }

            if (commentHandler == null)
            {
                throw new ArgumentNullException("commentHandler", "Input EPiServer.Common.Comments.CommentHandler must not be null.");
            }

            //Initiate the query for get a list of comments
            CommentQuery comQuery = new CommentQuery();
            comQuery.Created = new DateTimeCriterion();
            // Sorts by creation time, newest first; the criterion is created only so it can be
            // sorted on.
            comQuery.OrderBy.Add(new CriterionSortOrder(comQuery.Created, SortingDirection.Descending));

            //Initial Comment Controller
            CommentController controller = new CommentController(commentHandler);

            //Execute query
            Collection<IComment> commentList = controller.GetLatestReviews(comQuery, maxNumberOfItem, CatalogNodeId);

            //Mapping to object
            return commentList.Select(item => new ProductRecentReview(item.ToSerializable(), GetProduct(item, productService, responseGroup))).ToList();
        }

        protected virtual ProductOverview GetProduct(IComment comment, SearchProductService productService, CatalogEntryResponseGroup responseGroup)
        {
            // Any null input yields no product rather than an exception.
            if (comment == null || productService == null || responseGroup == null)
            {
                return null;
            }

            //Get ProductEntity
            ProductEntity productEntity = GetProductEntity(comment);
            if (productEntity == null)
            {
                return null;
            }

            //Gets entry object which use to get product data
            Entry catalogEntry = CatalogContext.Current.GetCatalogEntry(productEntity.CatalogEntryId, responseGroup);
            if (catalogEntry == null)
            {
                return null;
            }

            return productService.ToProductOverview(catalogEntry);
        }

        private static ProductEntity GetProductEntity(IComment comment)
        {
            EntityReference reference = comment.CommentedEntity;
            // The commented entity's unique id and numeric id identify the product entity.
            return ProductEntityHandler.GetProductEntity(reference.GetEntity().UniqueID, reference.ID);
        }
        public virtual RecentReviewsResult PostComment(string entityId, Guid pageId, string header, string body)
        {
            RecentReviewsResult postCommentResult = new RecentReviewsResult { IsSuccess = true };
            RecentReviewsResult errorMessageResult = new RecentReviewsResult
            {
                IsSuccess = false,
                Message = LanguageManager.Instance.Translate("/WineStore/RecentReviews/Error/HeaderOrBodyIsBlank")
            };

            // A null or empty header or body is rejected with the blank-field message.
            if (string.IsNullOrEmpty(header) || string.IsNullOrEmpty(body))
            {
                return errorMessageResult;
            }

            // A header or body made only of whitespace is rejected too.
            if (header.Trim().Length == 0 || body.Trim().Length == 0 )
            {
                return errorMessageResult;
            }

            IUser currentUser = DefaultSecurity.CurrentUser;
            // An anonymous visitor posts nothing, which is reported as a failure.
            if (currentUser == null)
            {
                postCommentResult.IsSuccess = false;
                return postCommentResult;
            }

            // The entity id is parsed with the current culture; text that is not a number throws
            // FormatException.
            var productEntity = ProductEntityHandler.GetProductEntity(pageId, int.Parse(entityId, System.Globalization.CultureInfo.CurrentCulture));
            if (productEntity == null)
            {
                errorMessageResult.Message = LanguageManager.Instance.Translate("/WineStore/RecentReviews/Error/ProductNotFound");
                return errorMessageResult;
            }
            EPiServer.Common.Comments.Comment commentToPost = new EPiServer.Common.Comments.Comment(productEntity, header, body, new UserAuthor(currentUser));

            Entry catalogEntry = Mediachase.Commerce.Catalog.CatalogContext.Current.GetCatalogEntry(productEntity.CatalogEntryId, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Variations));
            if (catalogEntry == null)
            {
                errorMessageResult.Message = LanguageManager.Instance.Translate("/WineStore/RecentReviews/Error/ProductNotFound");
                return errorMessageResult;
            }

            // The comment is tagged with the product's region node so it can be queried per
            // region.
            int regionId = new ProductHelper().GetRegionId(productEntity.CatalogEntryId);
            commentToPost.EntityTags.Add(new EntityTag(new CatalogNodeTag(regionId), null, new UserAuthor(currentUser)));
            // New reviews wait for approval before they are shown as published.
            commentToPost.Status = EntityStatus.PendingApproval;
            CommentHandler.Instance.AddComment(commentToPost);
            // The caches for the user's own review query and pending query are cleared so the new
            // pending review appears at once.
            QueryHandler.Instance.RemoveQueryResultCache(ReviewHelper.CreateCommentQuery(currentUser.EMail));
            CommentQueryCacheController.Instance.RemovePendingQuery(currentUser.EMail, regionId.ToString(CultureInfo.InvariantCulture));

            return postCommentResult;
        }
    }
}
