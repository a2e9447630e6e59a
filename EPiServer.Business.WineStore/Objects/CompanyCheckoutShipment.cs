using System;
using System.Collections.Generic;

namespace EPiServer.Business.WineStore.Objects
{
    /// <summary>
    /// The company checkout shipment result
    /// </summary>
    public class CompanyCheckoutShipment
    {
        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        public int Index { get; set; }
        /// <summary>
        /// Gets or sets the subtotal cost.
        /// </summary>
        /// <value>The subtotal cost.</value>
        public string SubtotalCost { get; set; }
        /// <summary>
        /// Gets or sets the shipping cost.
        /// </summary>
        /// <value>The shipping cost.</value>
        public string ShippingCost { get; set; }
        /// <summary>
        /// Gets or sets the shipment tax.
        /// </summary>
        /// <value>The shipment tax.</value>
        public string ShipmentTax { get; set; }
        /// <summary>
        /// Gets or sets the line items.
        /// </summary>
        /// <value>The line items.</value>
        public IEnumerable<CompanyCheckoutLineItem> LineItems { get; set; }
        /// <summary>
        /// Gets or sets the shipping address content.
        /// </summary>
        /// <value>The shipping address content.</value>
        public string ShippingAddressContent { get; set; }
        /// <summary>
        /// Gets or sets the name of the shipping address.
        /// </summary>
        /// <value>The name of the shipping address.</value>
        public string ShippingAddressTitle { get; set; }
        /// <summary>
        /// Gets or sets the name of the shipping method.
        /// </summary>
        /// <value>The name of the shipping method.</value>
        public string ShippingMethodName { get; set; }
        /// <summary>
        /// Gets or sets the zip.
        /// </summary>
        /// <value>The zip.</value>
        public string Zip { get; set; }
        /// <summary>
        /// Gets or sets the name of the country.
        /// </summary>
        /// <value>The name of the country.</value>
        public string CountryName { get; set; }
    }
}
