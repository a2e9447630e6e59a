/*
 * Company checkout page shell using company-specific welcome, address and payment steps with the
 * shared confirmation step. Every load registers the checkout and block-UI jQuery scripts and
 * resets the default cart. The reset clears its order addresses, calls the helper's Reset and
 * persists with AcceptChanges. IsLogin reports whether a commerce user is signed in.
 */
namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    using EPiServer.Business.Commerce.Extensions;
    using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable;
    using EPiServer.Common.Settings;
    using Mediachase.Commerce.Orders;
    using Mediachase.Commerce.Security;
    using Mediachase.Commerce.Website.Helpers;
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class CompanyCheckout : EPiServer.Business.Commerce.PageBase
    {
        /// <summary>
        /// A new helper for the default cart comes with each page instance.
        /// </summary>
        CartHelper _cartHelper = new CartHelper(Cart.DefaultName);

        protected CompanyCheckoutWelcomeStep WelcomeStep;
        protected CompanyCheckoutAddressStep AddressStep;
        protected CompanyPaymentStep PaymentStep;
        protected CheckoutConfirmationStep ConfirmationStep;

        protected bool IsLogin
        {
            get
            {
                return (DefaultSecurity.CurrentUser != null);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.RegisterClientScriptFile("jquery.checkout.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.checkout.js"));
            this.RegisterClientScriptFile("jquery.blockUI.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.blockUI.js"));
            // Not limited to the first request: every postback also clears addresses and resets
            // the cart.
            ResetCart();
        }

        private void ResetCart()
        {
            // The order matters here: addresses are removed, the helper resets, and AcceptChanges
            // saves the result.
            _cartHelper.Cart.OrderAddresses.Clear();
            _cartHelper.Reset();
            _cartHelper.Cart.AcceptChanges();
        }
    }
}
