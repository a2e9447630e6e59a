/*
 * Lists the optional payment methods from DataSource and hosts each method's plugin control inside
 * its list row. Each plugin control gets the method's system keyword as its ID, which is how
 * FindPaymentControl finds it later. GetCheckedPaymentMethods turns the checked row checkbox into
 * the matching method row, GetPaymentOptionControls maps that row to its control, and
 * UpdateRemainingCost asks the control for its payment amount. It then shows that amount and what
 * remains of the checkout total.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce;
using Mediachase.Commerce.Orders;
using Mediachase.Web.Console.BaseClasses;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Commerce.Shared;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Website.Helpers;
using Mediachase.Web.Console.Interfaces;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
	public class OptionalPaymentMethodList : ControlBase
	{
		protected ListView OptionalPaymentOptionList;
		protected Label PayByGiftCardString;
		protected Label RemainToPayString;
		protected LinkButton UpdateRemainingCost;
        /// <summary>
        /// Read from CheckoutController when the control is constructed, so the remaining amount is
        /// measured against the total cost as it was then.
        /// </summary>
        private PaymentCost _paymentCost = new CheckoutController().GetPaymentCost().PaymentCost;

		public PaymentMethodDto.PaymentMethodDataTable DataSource { get; set; }

		protected void OptionalPaymentOptionList_ItemDataBound(object sender, ListViewItemEventArgs e)
		{
			if (e.Item.ItemType == ListViewItemType.DataItem)
			{
				// Header, footer and empty-data items are skipped; only data rows get a plugin
				// control.
				LoadPaymentMethodControl(e.Item as ListViewDataItem);
			}
		}

		private void LoadPaymentMethodControl(ListViewDataItem dataItem)
		{
			if (dataItem != null)
			{
				// The row's SystemKeyword both selects which plugin to load and becomes that
				// control's ID.
				string systemKeyword = ((PaymentMethodDto.PaymentMethodRow)((DataRowView)dataItem.DataItem).Row).SystemKeyword;

				var optionHolder = (PlaceHolder)dataItem.FindControl("PaymentOptionHolder");

				var methodControl = StoreHelper.LoadPaymentPlugin(this, systemKeyword);
				methodControl.ID = systemKeyword;
				// View state is enabled on the loaded plugin so its field values can carry over to
				// the next postback.
				methodControl.EnableViewState = true;

				optionHolder.Controls.Add(methodControl);
			}
		}

		public override void DataBind()
		{
			// Binds the list from DataSource; ItemDataBound then loads each row's plugin.
			base.DataBind(); OptionalPaymentOptionList.DataSource = DataSource;
			OptionalPaymentOptionList.DataBind();
		}

		protected void UpdateRemainingCost_Click(object sender, EventArgs e)
		{
			Decimal totalPayment = new Decimal(0);

			var cartHelper = new CartHelper(Cart.DefaultName);

			var paymentOptionControls = GetPaymentOptionControls();

			foreach (var control in paymentOptionControls)
			{
				// PreProcess on the cart's order form supplies each payment's amount. For example,
				// a sum of 30 against a total cost of 100 shows 70 as remaining.
				var payment = control.PreProcess(cartHelper.OrderForm);
				totalPayment += payment.Amount;
			}

			var restOfPayment = _paymentCost.TotalCost - totalPayment;

			RemainToPayString.Text = CurrencyFormatter.FormatCurrency(restOfPayment, SiteContext.Current.CurrencyCode);
			PayByGiftCardString.Text = CurrencyFormatter.FormatCurrency(totalPayment, SiteContext.Current.CurrencyCode);
		}

		public IEnumerable<PaymentMethodDto.PaymentMethodRow> GetCheckedPaymentMethods()
		{
			var rows = new List<PaymentMethodDto.PaymentMethodRow>();

			string checkedPaymentSystemKeyword = String.Empty;

			foreach (var item in OptionalPaymentOptionList.Items)
			{
				var checkbox = (CheckBox)item.FindControl("PaymentOptionCheckBox");

				// Only one keyword is kept: when several boxes are checked, the last one in list
				// order wins, and when none is checked the keyword stays empty.
				if (checkbox.Checked)
				{
					checkedPaymentSystemKeyword = this.OptionalPaymentOptionList.DataKeys[item.DataItemIndex].Value.ToString();
				}
			}

			if (DataSource != null)
			{
				// At most one row is returned: the first whose SystemKeyword equals the checked
				// keyword, ignoring case. The list is empty when nothing is checked or DataSource
				// is null.
				foreach (PaymentMethodDto.PaymentMethodRow row in DataSource)
				{
					if (String.Compare(row.SystemKeyword, checkedPaymentSystemKeyword, StringComparison.OrdinalIgnoreCase) == 0)
					{
						rows.Add(row);

						break;
					}
				}
			}

			return rows;
		}

		public IEnumerable<IPaymentOption> GetPaymentOptionControls()
		{
			var paymentMethodRows = GetCheckedPaymentMethods();
			return paymentMethodRows.Select(row => FindPaymentControl(row.SystemKeyword)).ToList();
		}

		/// <summary>
		/// Searches each row's placeholder for a control whose ID is the keyword, and returns null
		/// when none is found.
		/// </summary>
		IPaymentOption FindPaymentControl(string keyword)
		{
			IPaymentOption paymentOption = null;

			foreach (var dataItem in OptionalPaymentOptionList.Items)
			{
				var holder = dataItem.FindControl("PaymentOptionHolder") as PlaceHolder;

				if (holder != null)
				{
					var option = holder.FindControl(keyword) as IPaymentOption;

					if (option != null)
					{
						paymentOption = option;
						break;
					}
				}
			}

			return paymentOption;
		}
	}
}
