using System.Collections.Generic;
using EPiServer.Business.WineStore.Objects;


namespace EPiServer.Business.WineStore.Objects
{
    /// <summary>
    /// The address result class.
    /// </summary>
	public class AddressResult : IMessage, IAntiForgeryMessage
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
        /// Gets or sets the address.
        /// </summary>
        /// <value>The address.</value>
        public Address Address { get; set; }
        /// <summary>
        /// Gets or sets the validate address results.
        /// </summary>
        /// <value>The validate address results.</value>
		public IEnumerable<ValidateAddressResult> ValidateAddressResults { get; set; }
	}
}
