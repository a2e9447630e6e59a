/*
 * Offers the checkout payment methods and places the order. OnInit loads the methods for the site
 * language and drops company-only ones for non-company accounts. Regular methods go to a radio
 * list, and gift-card-optional ones to OptionalPaymentMethodList. Each radio row gets a payment
 * plugin control loaded by its system keyword, and the first row is checked. On submit, the
 * checked optional methods and the selected radio method, each with its plugin control, go to
 * CheckoutController.PlaceOrder, and IsSuccess, OrderNumber, EmailAddress and
 * OnSuccessResultScript carry the result to the markup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Commerce.Orders.Managers;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Website.Helpers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public class PaymentMethodList : ControlBase
    {
        protected string OrderNumber = string.Empty;

        protected string EmailAddress = string.Empty;

        protected int NumberOfPaymentMethods;

        protected bool IsSuccess;

        protected HtmlGenericControl ErrorMessage;

        protected OptionalPaymentMethodList OptionalPaymentMethodList;

        protected ListView PaymentOptionList;

        protected Button SubmitButton;

        protected Panel OnSuccessResultScript;

        private PaymentMethodDto _paymentMethodDto;

        protected override void OnInit(EventArgs e)
        {
            // Binding happens in OnInit because the plugin controls are created dynamically and
            // must exist again on each postback before view state and form data load. The first
            // row is checked here, and a posted selection then replaces it.
            base.OnInit(e);
            if (_paymentMethodDto == null)
            {
                _paymentMethodDto = PaymentManager.GetPaymentMethods(SiteContext.Current.LanguageName);
            }
            BindPaymentOptions();
            if (PaymentOptionList.Items.Count > 0)
            {
                ListViewDataItem defaultSelectedItem = PaymentOptionList.Items[0];
                Mediachase.Commerce.Website.Controls.GlobalRadioButton radiobutton = (Mediachase.Commerce.Website.Controls.GlobalRadioButton)defaultSelectedItem.FindControl("PaymentOption"); 
                radiobutton.Checked = true;
            }
            ErrorMessage.Visible = false;
        }

        private void BindPaymentOptions()
        {
            PaymentMethodDto.PaymentMethodDataTable radioButtonList = new PaymentMethodDto.PaymentMethodDataTable();
            PaymentMethodDto.PaymentMethodDataTable optionalButtonList = new PaymentMethodDto.PaymentMethodDataTable();

            PaymentMethodDto.PaymentMethodParameterRow[] paymentParameterRows;

            foreach (PaymentMethodDto.PaymentMethodRow row in _paymentMethodDto.PaymentMethod)
            {
                paymentParameterRows = row.GetPaymentMethodParameterRows();

                // A missing parameter gives FirstOrDefault's false, so the method counts as not
                // company-only. Any value other than "true" or "false" (in any case) makes
                // Boolean.Parse throw.
                var isCompanyPaymentMethod = paymentParameterRows.Where(paramRow => paramRow.Parameter == "CreditOnAccountIsCompanyPaymentMethod").Select(paramRow => Boolean.Parse(paramRow.Value)).FirstOrDefault();
                
                if (!isCompanyPaymentMethod || ProfileHelper.IsCompanyAccount)
                {
                    var isOptionalPaymentMethod = paymentParameterRows.Where(paramRow => paramRow.Parameter == "GiftCardIsOptional").Select(paramRow => Boolean.Parse(paramRow.Value)).FirstOrDefault();
                    if (isOptionalPaymentMethod)
                    {
                        optionalButtonList.ImportRow(row);
                    }
                    else
                    {
                        radioButtonList.ImportRow(row);
                    }
                }
            }

            // Counts only the radio-list methods; optional methods are not included.
            NumberOfPaymentMethods = radioButtonList.Count;

            PaymentOptionList.DataSource = radioButtonList;
            PaymentOptionList.DataBind();

            OptionalPaymentMethodList.DataSource = optionalButtonList;
            OptionalPaymentMethodList.DataBind();
        }

        protected void SubmitButton_OnClick(object sender, EventArgs e)
        {
            var optionalPaymentOptionControlList = OptionalPaymentMethodList.GetPaymentOptionControls().ToList();
            var optionalPaymentMethodRowList = OptionalPaymentMethodList.GetCheckedPaymentMethods().ToList();

            var radiobuttonPaymentControlList = GetPaymentOptionControls().ToList();
            var radiobuttonPaymentMethodList = GetSelectedPaymentMethods().ToList();

            // Union drops duplicates by default equality. In both lists the optional entries come
            // first, followed by the radio selection.
            var paymentOptionControlList = optionalPaymentOptionControlList.Union(radiobuttonPaymentControlList).ToList();
            var selectedPaymentMethods = optionalPaymentMethodRowList.Union(radiobuttonPaymentMethodList).ToList();

            var checkout = new CheckoutController();
            var result = checkout.PlaceOrder(paymentOptionControlList, selectedPaymentMethods);
            IsSuccess = result.IsSuccess;
            // The result panel is shown on success and on failure alike; IsSuccess tells the two
            // apart.
            OnSuccessResultScript.Visible = true;
            if (!result.IsSuccess)
            {
                DisplayErrorMessage(result.Message);
            }
            else
            {
                OrderNumber = result.OrderContent.OrderNumber;
                EmailAddress = result.OrderContent.EmailAddress;
            }
        }

        protected void PaymentOptionList_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                LoadPaymentMethodControl(e.Item as ListViewDataItem);
            }
        }

        protected string HtmlEncode(object item)
        {
            // Null renders as an empty string instead of being encoded.
            if (item == null)
            {
                return string.Empty;
            }

            return (item as string).ToHtmlEncoded();
        }

        private void LoadPaymentMethodControl(ListViewDataItem dataItem)
        {
            if (dataItem != null)
            {
                // The list is bound to a DataTable, so each DataItem is a DataRowView whose Row is
                // the payment method row.
                var keyword = ((PaymentMethodDto.PaymentMethodRow)((System.Data.DataRowView)(dataItem).DataItem).Row).SystemKeyword;
                var container = (PlaceHolder)dataItem.FindControl("PaymentOptionHolder");
                var paymentControl = StoreHelper.LoadPaymentPlugin(this, keyword);
                // The control ID is the system keyword, so FindPaymentControl can find the plugin
                // by keyword later. View state is enabled so the plugin keeps its state across the
                // postback.
                paymentControl.ID = keyword;
                paymentControl.EnableViewState = true;
                container.Controls.Add(paymentControl);
            }
        }

        /// <summary>
        /// Maps the selected radio method to its plugin control. A keyword with no matching control
        /// adds null to the list.
        /// </summary>
        private IEnumerable<IPaymentOption> GetPaymentOptionControls()
        {
            var paymentOptionControlList = new List<IPaymentOption>();

            var selectedPaymentMethods = GetSelectedPaymentMethods();
            if (selectedPaymentMethods.Count() > 0)
            {
                paymentOptionControlList.AddRange(selectedPaymentMethods.Select(row => FindPaymentControl(row.SystemKeyword)));
            }

            return paymentOptionControlList;
        }

        /// <summary>
        /// Searches each row's PaymentOptionHolder for a child whose ID equals the keyword and that
        /// implements IPaymentOption. Returns the first hit, or null.
        /// </summary>
        private IPaymentOption FindPaymentControl(string keyword)
        {
            IPaymentOption paymentOption = null;

            foreach (ListViewDataItem item in PaymentOptionList.Items)
            {
                var dataItemContainer = item.FindControl("PaymentOptionHolder") as PlaceHolder;

                if (dataItemContainer != null)
                {
                    var control = dataItemContainer.FindControl(keyword) as IPaymentOption;
                    if (control != null)
                    {
                        paymentOption = control;

                        break;
                    }
                }
            }

            return paymentOption;
        }

        /// <summary>
        /// Reads the checked radio's data key, which must be the system keyword set through
        /// DataKeyNames. It then returns the single method row whose SystemKeyword matches it
        /// ignoring case, or an empty list when none matches. If several radios report checked, the
        /// last one wins, because the loop does not stop early.
        /// </summary>
        private IEnumerable<PaymentMethodDto.PaymentMethodRow> GetSelectedPaymentMethods()
        {
            var paymentMethodRows = new List<PaymentMethodDto.PaymentMethodRow>();

            var selectedKey = string.Empty;
            foreach (ListViewDataItem item in PaymentOptionList.Items)
            {
                if (((Mediachase.Commerce.Website.Controls.GlobalRadioButton)item.FindControl("PaymentOption")).Checked)
                {
                    selectedKey = PaymentOptionList.DataKeys[item.DataItemIndex].Value.ToString();
                }
            }

            if (_paymentMethodDto != null)
            {
                foreach (PaymentMethodDto.PaymentMethodRow row in _paymentMethodDto.PaymentMethod)
                {
                    if (string.Compare(row.SystemKeyword, selectedKey, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        paymentMethodRows.Add(row);
                        break;
                    }
                }
            }

            return paymentMethodRows;
        }

        private void DisplayErrorMessage(string message)
        {
            ErrorMessage.InnerText = message;
            ErrorMessage.Visible = true;
        }
    }
}
