/*
 * Code-behind for the company checkout address step. It sends shoppers with an empty cart back to
 * the shopping basket page, and otherwise registers the client scripts that drive the address
 * forms, address list and multiple delivery options. The protected fields are bound by name to
 * controls declared in the markup.
 */
using System;
using System.Web.UI.HtmlControls;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress;
using EPiServer.Business.Commerce.Extensions;


namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public class CompanyCheckoutAddressStep : CheckoutControlBase
    {
        protected HtmlGenericControl DeliveryAddressArea;
        protected PrimaryAddress PrimaryAddress;
        protected AddAddress AddAddressCommand;
        protected OtherAddresses OtherAddressList;
        protected DeliveryOptions DeliveryOptions;
        protected HtmlGenericControl MultipleDeliveryOptionsContainer;
        protected MultipleDeliveryOptions MultipleDeliveryOptions;
        protected HtmlGenericControl BillingAddressContainer;
        protected PrimaryAddress PrimaryBillingAddress;
        protected AddAddress AddBillingAddressCommand;
        protected OtherAddresses OtherBillingAddressList;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect with one argument ends the response, so the script registration
            // below runs only for a non-empty cart.
            if (this.CartHelper.IsEmpty)
            {
                // The target is the page link stored in the start page's "ShoppingBasketPage"
                // property.
                Response.Redirect(GetPageLinkValueFromStartPage("ShoppingBasketPage"));
            }
            
            // There is no postback check, so the scripts are registered on every load.
            Page.RegisterClientScriptFile("jquery.addressForm.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.addressForm.js"));
            Page.RegisterClientScriptFile("jquery.addressController.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.addressController.js"));
            Page.RegisterClientScriptFile("jquery.scrollTo.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.scrollTo.js"));
            Page.RegisterClientScriptFile("jquery.dynamicForm.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.dynamicForm.js"));
            Page.RegisterClientScriptFile("jquery.multipleDeliveryOptions.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.multipleDeliveryOptions.js"));
        }
       
    }
}
