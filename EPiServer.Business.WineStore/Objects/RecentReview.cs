namespace EPiServer.Business.WineStore.Objects
{
  using EPiServer.Business.Commerce.Services;

  /// <summary>
  /// Represents a comment for a recent review item
  /// </summary>
  public class RecentReview : Comment
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="RecentReview"/> class.
    /// </summary>
    public RecentReview()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RecentReview"/> class.
    /// </summary>
    /// <param name="comment">The comment.</param>
    public RecentReview(Comment comment)
    {
      // A null comment leaves every copied field at its default rather than throwing.
      if(comment != null)
      {
        // Only these comment fields are copied; the review-specific flags and rating start at
        // defaults and are set by the caller.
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
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether author is an admin or the comment's owner.
    /// </summary>
    /// <value><c>true</c> if [is admin or owner]; otherwise, <c>false</c>.</value>
    public bool IsAdminOrOwner
    {
      // Decides whether edit or delete actions may be shown for this review.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether it is an expert review.
    /// </summary>
    /// <value><c>true</c> if this instance is expert review; otherwise, <c>false</c>.</value>
    public bool IsExpertReview
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is pending.
    /// </summary>
    /// <value><c>true</c> if this instance is pending; otherwise, <c>false</c>.</value>
    public bool IsPending
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the rating value.
    /// </summary>
    /// <value>The rating value.</value>
    public string RatingValue
    {
      // Kept as a string, so it holds the rating exactly as it will be displayed.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is report function allowed.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is report function allowed; otherwise, <c>false</c>.
    /// </value>
    public bool IsReportFunctionAllowed
    {
      get;
      set;
    }
  }
}
