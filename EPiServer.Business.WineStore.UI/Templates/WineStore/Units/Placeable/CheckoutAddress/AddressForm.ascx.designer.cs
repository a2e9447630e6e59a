namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress
{
    public partial class AddressForm
    {
        protected global::System.Web.UI.WebControls.DropDownList CountryList;
    }
}
