/*
 * Shows the delivery address form only to visitors who are not signed in, and registers the
 * delivery address script on page load.
 */
using System;
using System.Web.UI.HtmlControls;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Framework.Localization;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress
{
    /// <summary>
    ///  This user control is for displaying form to enter delivery address
    /// </summary>
    public class DeliveryAddress : CheckoutControlBase
    {
        protected HtmlGenericControl DeliveryAddressContainer;
        protected AddressForm DeliveryAddressForm;

        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterClientScriptFile("jquery.deliveryAddress.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.deliveryAddress.js"));
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Visibility is set during init, before Page_Load runs, from the IsAuthenticated value
            // of the base class; signed-in users get the control hidden.
            Visible = !IsAuthenticated;
        }

    }
}
