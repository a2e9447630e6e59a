/*
 * Holds the currency, subtotal, shipping and tax figures that its markup shows; the values are set
 * by the code that uses this control.
 */
using Mediachase.Web.Console.BaseClasses;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail
{
	public class SubTotalModule : ControlBase
	{
		public string BillingCurrency { get; set; }
		public decimal SubTotal { get; set; }
		public decimal ShippingTotal { get; set; }
		public decimal Taxes { get; set; }
	}
}
