using EPiServer.Business.Commerce.Services;

namespace EPiServer.Business.WineStore.Objects
{
  /// <summary>
  /// Represents a comment for a recent review
  /// </summary>
  public class ProductRecentReview : RecentReview
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ProductRecentReview"/> class.
    /// </summary>
    public ProductRecentReview()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductRecentReview"/> class.
    /// </summary>
    /// <param name="comment">The comment.</param>
    /// <param name="product">The product.</param>
    public ProductRecentReview(Comment comment, ProductOverview product)
      : base(comment)
    {
      // The base constructor has already copied the comment fields; only the product is added
      // here.
      Product = product;
    }

    /// <summary>
    /// Gets or sets the product.
    /// </summary>
    /// <value>The product.</value>
    public ProductOverview Product
    {
      // The product the review belongs to, so recent review lists can show it beside each comment.
      get;
      set;
    }
  }
}
