/*
 * Carries the outcome of a checkout step back to the caller, pairing the success flag, message and
 * token key required by its interfaces with whatever data the step produced. Delivery options,
 * address validation results, the error flags for multiple shipment and billing address, payment
 * totals and order content are all optional; a step fills only the members it uses and leaves the
 * rest null or false.
 */
using System.Collections.Generic;
using EPiServer.Business.WineStore.Objects;


namespace EPiServer.Business.WineStore.Objects
{
    /// <summary>
    /// Checkout result
    /// </summary>
	public class CheckoutResult : IMessage, IAntiForgeryMessage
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
        /// Gets or sets the delivery options.
        /// </summary>
        /// <value>The delivery options.</value>
        public IEnumerable<DeliveryOption> DeliveryOptions { get; set; }
        /// <summary>
        /// Gets or sets the validate address results.
        /// </summary>
        /// <value>The validate address results.</value>
		public IEnumerable<ValidateAddressResult> ValidateAddressResults { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [error in multiple shipment].
        /// </summary>
        /// <value><c>true</c> if [error in multiple shipment]; otherwise, <c>false</c>.</value>
		public bool ErrorInMultipleShipment { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [error in billing address].
        /// </summary>
        /// <value><c>true</c> if [error in billing address]; otherwise, <c>false</c>.</value>
		public bool ErrorInBillingAddress { get; set; }
        /// <summary>
        /// Gets or sets the payment cost.
        /// </summary>
        /// <value>The payment cost.</value>
        public PaymentCost PaymentCost { get; set; }
        /// <summary>
        /// Holds the order number and email address of the placed order; like the other data
        /// members it may stay null.
        /// </summary>
        public OrderContent OrderContent { get; set; }
	}
}
