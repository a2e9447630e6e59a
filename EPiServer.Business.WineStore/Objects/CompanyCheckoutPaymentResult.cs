using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Objects
{
    /// <summary>
    /// The company checkout payment result
    /// </summary>
	public class CompanyCheckoutPaymentResult : IMessage, IAntiForgeryMessage
	{
        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>The result.</value>
        public CompanyCheckoutItemResult Result { get; set; }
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
	}
}
