/*
 * Supplies the order summary fields for the order detail view from the PurchaseOrder and
 * BillingAddress that the parent sets. Each property falls back to an empty string, or to a
 * translated "unknown" status, when its source object is null.
 */
using System;
using EPiServer.Business.WineStore.Extensions;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Shared;
using Mediachase.Commerce.Website;
using Mediachase.Web.Console.BaseClasses;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail
{
	public class OrderInfo : ControlBase
	{
		public PurchaseOrder PurchaseOrder { get; set; }

		public OrderAddress BillingAddress { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			// Without an order, base.OnLoad is not called, so this control's Load event handlers
			// do not run.
			if (PurchaseOrder == null)
			{
				return;
			}
			
			base.OnLoad(e);
		}

		protected string TrackingNumber
		{
			get
			{
				if (PurchaseOrder != null)
				{
					return PurchaseOrder.TrackingNumber;
				}
				return String.Empty;
			}
		}

		protected string OrderDate
		{
			get
			{
				if (PurchaseOrder != null)
				{
                    // The creation time is converted with CommonHelper.GetUserDateTime and then
                    // formatted with the default DateTime.ToString.
                    return CommonHelper.GetUserDateTime(PurchaseOrder.Created).ToString();
				}
				return String.Empty;
			}
		}

		protected string OrderEmail
		{
			get
			{
				if (BillingAddress != null)
				{
					return BillingAddress.Email;
				}
				return String.Empty;
			}
		}

		protected string Status
		{
			get
			{
				if (PurchaseOrder == null)
				{
					return Translate("/WineStore/MyProfile/OrderDetail/Unknown");
				}

				return PurchaseOrder.Status;
			}
		}
	}
}
