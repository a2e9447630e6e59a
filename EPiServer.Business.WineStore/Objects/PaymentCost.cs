namespace EPiServer.Business.WineStore.Objects
{
    /// <summary>
    /// Class PaymentCost
    /// </summary>
	public class PaymentCost
	{
        /// <summary>
        /// Gets or sets the subtotal cost string.
        /// </summary>
        /// <value>The subtotal cost string.</value>
		public string SubtotalCostString { get; set; }
        /// <summary>
        /// Gets or sets the subtotal cost.
        /// </summary>
        /// <value>The subtotal cost.</value>
		public decimal SubtotalCost { get; set; }
        /// <summary>
        /// Gets or sets the shipping cost string.
        /// </summary>
        /// <value>The shipping cost string.</value>
		public string ShippingCostString { get; set; }
        /// <summary>
        /// Gets or sets the shipping cost.
        /// </summary>
        /// <value>The shipping cost.</value>
		public decimal ShippingCost { get; set; }
        /// <summary>
        /// Gets or sets the total cost string.
        /// </summary>
        /// <value>The total cost string.</value>
		public string TotalCostString { get; set; }
        /// <summary>
        /// Gets or sets the total cost.
        /// </summary>
        /// <value>The total cost.</value>
		public decimal TotalCost { get; set; }
        /// <summary>
        /// Gets or sets the discount amount.
        /// </summary>
        /// <value>The discount amount.</value>
		public decimal DiscountAmount { get; set; }
        /// <summary>
        /// Gets or sets the discount amount string.
        /// </summary>
        /// <value>The discount amount string.</value>
		public string DiscountAmountString { get; set; }
	}
}
