/*
 * Checkout control for gift card payment. ValidateData runs the validators for the card number and
 * security code fields. PreProcess builds a GiftCardPayment from the trimmed inputs and sizes its
 * amount from the matching card's balance, so that the gateway can authorize it.
 */
using System.Linq;
using System.Web.UI.WebControls;
using EPiServer.Common.Settings;
using EPiServer.Globalization;
using Mediachase.BusinessFoundation.Data;
using Mediachase.BusinessFoundation.Data.Business;
using Mediachase.Commerce.Core.Dto;
using Mediachase.Commerce.Core.Managers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Shared;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Website.BaseControls;
using Mediachase.Commerce.Website.Helpers;

namespace EPiServer.Business.WineStore.Payment.GiftCard
{
    public partial class PaymentMethod : BaseStoreUserControl, IPaymentOption
    {
        private CartHelper _cartHelper = new CartHelper(Mediachase.Commerce.Orders.Cart.DefaultName);

        public bool ValidateData()
        {
            Page.Validate(ID);
            return Page.IsValid;
        }

        public Mediachase.Commerce.Orders.Payment PreProcess(OrderForm form)
        {
            var giftCardPayment = new GiftCardPayment();

            giftCardPayment.BillingAddressId = form.BillingAddressId;
            giftCardPayment.GiftCardNumber = CardNumber.Text.Trim();
            giftCardPayment.GiftCardSecurityCode = CardCSC.Text.Trim();
            // Stays 0 when no card matches; the gateway then refuses the payment because its own
            // lookup fails as well.
            giftCardPayment.Amount = 0;

            var list = BusinessManager.List("GiftCard", new[] { FilterElement.Empty }, new[] { SortingElement.Empty });

            var giftCard = list
                .Where(e => string.Compare(e.Properties["GiftCardNumber"].Value.ToString(), CardNumber.Text.Trim()) == 0
                    && string.Compare(e.Properties["GiftCardSecurityCode"].Value.ToString(), CardCSC.Text.Trim()) == 0)
                .FirstOrDefault();

            if (giftCard != null)
            {
                var amount = (decimal)giftCard.Properties["Amount"].Value;
                // Pays the smaller of the cart total and the card balance: a balance of 30 against
                // a total of 50 gives 30, and a balance of 80 gives 50. The total is taken from
                // the default cart, not from form.
                giftCardPayment.Amount = _cartHelper.OrderForm.Total >= amount ? amount : _cartHelper.OrderForm.Total;
            }

            return giftCardPayment;
        }

        public bool PostProcess(OrderForm form)
        {
            return true;
        }
    }
}
