/*
 * Lists an order form's payments in a repeater and supplies a header, which is either the
 * payment-method title or a translated "no payment information" text.
 */
using System;
using System.Web.UI.WebControls;
using Mediachase.Commerce.Orders;
using Mediachase.Web.Console.BaseClasses;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail
{
	public class PaymentInformation : ControlBase
	{
		protected Repeater Payments;

		public OrderForm OrderForm { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (OrderForm != null)
			{
				Payments.DataSource = OrderForm.Payments;
				Payments.DataBind();
			}
		}

		protected string Header
		{
			get
			{
				// The "no payment information" text is used when there is no form, no shipments or
				// no payments.
				if (OrderForm == null || OrderForm.Shipments == null || OrderForm.Shipments.Count == 0 || OrderForm.Payments.Count == 0)
				{
					return Translate("/WineStore/MyProfile/OrderDetail/NoPaymentInformation");
				}

				return Translate("/WineStore/MyProfile/OrderDetail/Method");
			}
		}

	}
}
