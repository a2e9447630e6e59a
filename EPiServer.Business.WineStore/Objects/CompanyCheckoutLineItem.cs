/*
 * Formats one order line item of a shipment for display in the company checkout, turning commerce
 * amounts into currency strings in the current site currency.
 */
using EPiServer.Business.WineStore.Extensions;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Shared;
using Mediachase.Commerce.Website;

namespace EPiServer.Business.WineStore.Objects
{
	public class CompanyCheckoutLineItem
	{
		#region Ctor

		public CompanyCheckoutLineItem()
		{ }

		public CompanyCheckoutLineItem(LineItem item, Shipment shipment, bool isMultipleShipment)
		{
			// A null item or shipment leaves every property at its default.
			if (item == null || shipment == null)
			{
				return;
			}

			DisplayName = item.GetDisplayNameOfCurrentLanguage(100);
            // Quantity is the amount of this line item assigned to the given shipment, which can
            // be less than the line item's whole quantity.
            Quantity = Shipment.GetLineItemQuantity(shipment, item.Id);
			Price = CurrencyFormatter.FormatCurrency(item.ListPrice, SiteContext.Current.CurrencyCode);
			// The displayed discount is the sum of the order-level and line-item discount amounts.
			Discount = CurrencyFormatter.FormatCurrency(item.OrderLevelDiscountAmount + item.LineItemDiscountAmount, SiteContext.Current.CurrencyCode);
			ProductLink = item.GetEntryLink();

            // For a multiple shipment the extended price is scaled by the shipment's share of the
            // item: 2 of 6 units gives a ratio of 1/3, so an extended price of 60 shows as 20.
            // Otherwise the full extended price is shown.
            var ratio = Quantity / item.Quantity;
            Total = CurrencyFormatter.FormatCurrency(isMultipleShipment ? item.ExtendedPrice * ratio : item.ExtendedPrice, SiteContext.Current.CurrencyCode);
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets the product link.
		/// </summary>
		/// <value>The product link.</value>
		public string ProductLink { get; set; }
		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>The display name.</value>
		public string DisplayName { get; set; }
		/// <summary>
		/// Gets or sets the quantity.
		/// </summary>
		/// <value>The quantity.</value>
		public decimal Quantity { get; set; }
		/// <summary>
		/// Gets or sets the price.
		/// </summary>
		/// <value>The price.</value>
		public string Price { get; set; }
		/// <summary>
		/// Gets or sets the discount.
		/// </summary>
		/// <value>The discount.</value>
		public string Discount { get; set; }
		/// <summary>
		/// Gets or sets the total.
		/// </summary>
		/// <value>The total.</value>
		public string Total { get; set; }
		#endregion
	}
}
