using System.Collections.Generic;
using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Objects
{
    /// <summary>
    /// The product review result class.
    /// </summary>
    public class ProductReviewResult : IMessage, IAntiForgeryMessage
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is success.
        /// </summary>
        /// <value><c>true</c> if this instance is success; otherwise, <c>false</c>.</value>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }
        /// <summary>
        /// Gets or sets the token key.
        /// </summary>
        /// <value>The token key.</value>
        public string TokenKey { get; set; }
        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>The items.</value>
        public IEnumerable<ProductReview> Items { get; set; }
    }

    /// <summary>
    /// The product review search result class.
    /// </summary>
    public class ProductReviewSearchResult : ProductReviewResult
    {
        /// <summary>
        /// Gets or sets the total count.
        /// </summary>
        /// <value>The total count.</value>
        public int TotalCount { get; set; }
    }
}
