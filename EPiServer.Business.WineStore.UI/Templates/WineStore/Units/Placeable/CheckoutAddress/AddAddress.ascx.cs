using System;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress
{
    /// <summary>
    /// Command that opens an address form during checkout; the address controller script saves
    /// the new address in the shopper's address book through AddressService and selects it.
    /// </summary>
    public partial class AddAddress : CheckoutControlBase
    {
        protected string AddressServiceUrl
        {
            get
            {
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/AddressService.svc/");
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Guests have no address book to add to.
            Visible = IsAuthenticated;
        }
    }
}
