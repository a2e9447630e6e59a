using System.Collections.Generic;

namespace EPiServer.Business.WineStore.Objects
{
    /// <summary>
    /// The search all result class
    /// </summary>
    public class SearchAllResult:IMessage
    {
        /// <summary>
        /// Gets or sets the total count.
        /// </summary>
        /// <value>The total count.</value>
        public int TotalCount { get; set; }
        /// <summary>
        /// Gets or sets the product count.
        /// </summary>
        /// <value>The product count.</value>
        public int ProductCount { get; set; }
        /// <summary>
        /// Gets or sets the review count.
        /// </summary>
        /// <value>The review count.</value>
        public int ReviewCount { get; set; }
        /// <summary>
        /// Gets or sets the cms pages count.
        /// </summary>
        /// <value>The cms pages count.</value>
        public int CmsPagesCount { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is success.
        /// </summary>
        /// <value><c>true</c> if this instance is success; otherwise, <c>false</c>.</value>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// Gets or sets the search all items.
        /// </summary>
        /// <value>The search all items.</value>
        public IEnumerable<SearchAllResultItem> SearchAllItems { get; set; }
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }
    }
}
