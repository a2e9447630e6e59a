using System.Collections.Generic;

namespace EPiServer.Business.WineStore.Objects
{
    /// <summary>
    /// The company checkout item result
    /// </summary>
    public class CompanyCheckoutItemResult
    {
        /// <summary>
        /// Gets or sets the shipments.
        /// </summary>
        /// <value>The shipments.</value>
        public IEnumerable<CompanyCheckoutShipment> Items { get; set; }
        /// <summary>
        /// Gets or sets the order discount.
        /// </summary>
        /// <value>The order discount.</value>
        public string OrderDiscount { get; set; }
        /// <summary>
        /// Gets or sets the total to pay.
        /// </summary>
        /// <value>The total to pay.</value>
        public string TotalToPay { get; set; }
    }
}
