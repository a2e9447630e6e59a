using System;
using EPiServer.Business.Commerce.Extensions;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Address step of the personal checkout: the delivery address (typed in by a guest, or
    /// chosen from the address book when signed in), the delivery option and the billing
    /// address. The checkout script sends the choices to CheckoutService.
    /// </summary>
    public partial class CheckoutAddressStep : CheckoutControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // An empty cart is sent back to the basket page, because this step needs items to
            // deliver.
            if (this.CartHelper.IsEmpty)
            {
                Response.Redirect(GetPageLinkValueFromStartPage("ShoppingBasketPage"));
            }

            // A guest types the billing address in; a signed-in shopper picks it from the address
            // book controls, which hide themselves for guests.
            BillingAddressForm.Visible = !IsAuthenticated;

            Page.RegisterClientScriptFile("jquery.addressForm.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.addressForm.js"));
            Page.RegisterClientScriptFile("jquery.addressController.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.addressController.js"));
            Page.RegisterClientScriptFile("jquery.scrollTo.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.scrollTo.js"));
        }
    }
}
