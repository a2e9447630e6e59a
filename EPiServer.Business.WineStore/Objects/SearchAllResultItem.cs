namespace EPiServer.Business.WineStore.Objects
{
    /// <summary>
    /// A class represents search all result item
    /// </summary>
    public class SearchAllResultItem
    {
        /// <summary>
        /// Gets or sets the product.
        /// </summary>
        /// <value>The product.</value>
        public ProductOverview Product { get; set; }
        /// <summary>
        /// Gets or sets the CMS page.
        /// </summary>
        /// <value>The CMS page.</value>
        public CmsPageItem CmsPage { get; set; }
        /// <summary>
        /// Gets or sets the review.
        /// </summary>
        /// <value>The review.</value>
        public ProductReview Review { get; set; }
    }
}
