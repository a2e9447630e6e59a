/*
 * Renders the line items of one shipment in a repeater, and the markup calls the formatting
 * helpers for each item. For a multi-shipment order, the quantity shows the part of the line item
 * that is in this shipment, and the total is scaled to that part.
 */
using System;
using System.Web.UI.WebControls;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Extensions;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Shared;
using Mediachase.Web.Console.BaseClasses;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail
{
    public class OrderItemList : ControlBase
	{
		protected Repeater OrderShipment;

		public LineItem[] LineItems { get; set; }

		public Shipment SplitShipment { get; set; }

		public string BillingCurrency { get; set; }

		public bool IsMultiShipment { get; set; }

		Shipment _shipment;

		protected void Page_Load(object sender, EventArgs e)
		{
			// Binding happens only when both the shipment and the line items are set before Load;
			// DataBind on this control also binds the repeater.
			if (SplitShipment != null && LineItems != null)
			{
				_shipment = SplitShipment;

				OrderShipment.DataSource = LineItems;

				DataBind();
			}
		}

		decimal LineItemQuantityRatio(LineItem item)
		{
			// Returns the share of the line item held by this shipment. For example, 2 of a
			// quantity of 6 gives 2/6, so an extended price of 60 shows as 20. A line item
			// quantity of 0 raises DivideByZeroException.
			return Shipment.GetLineItemQuantity(_shipment, item.LineItemId) / item.Quantity;
		}

		protected string GetFormattedQuantity(LineItem item)
		{
			if (IsMultiShipment)
			{
				// The "0" format shows a whole number, so 3.00 becomes "3".
				return String.Format("{0:0}", Shipment.GetLineItemQuantity(_shipment, item.LineItemId));
			}

			return String.Format("{0:0}", item.Quantity);
		}

		protected string GetFormattedPrice(LineItem item)
		{
			return CurrencyFormatter.FormatCurrency(item.ListPrice, BillingCurrency);
		}

		protected string GetFormattedDiscount(LineItem item)
		{
			// Shows the order-level and line-item discounts added together.
			return CurrencyFormatter.FormatCurrency(item.OrderLevelDiscountAmount + item.LineItemDiscountAmount, BillingCurrency);
		}

		protected string GetFormattedTotal(LineItem item)
		{
			if (IsMultiShipment)
			{
				return CurrencyFormatter.FormatCurrency(item.ExtendedPrice * LineItemQuantityRatio(item), BillingCurrency);
			}

			return CurrencyFormatter.FormatCurrency(item.ExtendedPrice, BillingCurrency);
		}

		protected string GetLineItemDisplayName(LineItem item)
		{
			return item.GetDisplayNameOfCurrentLanguage(100).ToHtmlEncoded();
		}
	}
}
