/*
 * Extends a comment with the product page link, region page link and region name used when listing
 * reviews, and exposes a pending flag derived from the comment's status.
 */
using EPiServerComment = EPiServer.Business.Commerce.Services.Comment;

namespace EPiServer.Business.WineStore.Objects
{
    /// <summary>
    /// The review class
    /// </summary>
	public class Review : EPiServerComment
    {
        /// <summary>
        /// Gets or sets the product page link.
        /// </summary>
        /// <value>The product page link.</value>
		public string ProductPageLink { get; set; }

        /// <summary>
        /// Gets or sets the region page link
        /// </summary>
        public string RegionPageLink { get; set; }

        /// <summary>
        /// Gets or sets the region name
        /// </summary>
        public string RegionName { get; set; }

        private bool _isPending;

		/// <summary>
		/// Gets or sets a value indicating whether this instance is pending.
		/// </summary>
		/// <value><c>true</c> if this instance is pending; otherwise, <c>false</c>.</value>
		public bool IsPending
		{
			get
			{
				// The getter recomputes the flag from Status on every read, so IsPending follows
				// the comment's current status.
				_isPending = Status == Common.EntityStatus.Pending;
				return _isPending;
			}
			set { _isPending = value; }
		}

        /// <summary>
		/// Initializes a new instance of the <see cref="Review"/> class.
		/// </summary>
		public Review()
		{}

        /// <summary>
        /// Initializes a new instance of the <see cref="Review"/> class.
        /// </summary>
        public Review(EPiServerComment comment, string productPageLink, string regionPageLink, string regionName)
        {
            // A null comment leaves an empty review, and the three link arguments are then ignored
            // as well.
            if (comment != null)
            {
                // Copies the comment's fields one by one; members not listed here keep their
                // defaults on the review.
                this.AuthorId = comment.AuthorId;
                this.AuthorName = comment.AuthorName;
                this.Body = comment.Body;
                this.Header = comment.Header;
                this.HtmlBody = comment.HtmlBody;
                this.Id = comment.Id;
                this.IsReported = comment.IsReported;
                this.PageName = comment.PageName;  
                this.Postdate = comment.Postdate;
                this.PostdateString = comment.PostdateString;
                this.PresentationImage = comment.PresentationImage;
                this.Status = comment.Status;
                // The link and region values come from the caller, not from the comment.
                this.ProductPageLink = productPageLink;
                this.RegionPageLink = regionPageLink;
                this.RegionName = regionName;
            }
        }
	}
}
