using System;
using EPiServer.Business.WineStore.Helpers;
using Mediachase.Commerce.Shared;
using Mediachase.Commerce.Website;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Totals of the shopping basket: sub total, discount and order total.
    /// </summary>
    public partial class BasketSummary : ShoppingBasketControlBase
    {
        /// <summary>
        /// Gets the checkout page link; company accounts get the company checkout page. It is worked
        /// out on each read, so it can be used as early as the page's init.
        /// </summary>
        public string GotoCheckoutPageLink
        {
            get
            {
                return ProfileHelper.IsCompanyAccount ? GetPageLinkValueFromStartPage("CompanyCheckoutPage") : GetPageLinkValueFromStartPage("CheckoutPage");
            }
        }

        /// <summary>
        /// The totals are read in PreRender, after the postback handlers have changed the basket.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            SubTotal.Text = FormatPrice(SubTotalPrice);
            Discount.Text = FormatPrice(OrderDiscount + CompanyDiscount);
            Total.Text = FormatPrice(TotalOrder);

            base.OnPreRender(e);
        }

        private static string FormatPrice(decimal amount)
        {
            return CurrencyFormatter.FormatCurrency(amount, SiteContext.Current.CurrencyCode);
        }
    }
}
