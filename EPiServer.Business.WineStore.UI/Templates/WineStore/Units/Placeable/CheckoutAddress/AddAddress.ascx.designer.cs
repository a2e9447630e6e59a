namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress
{
    public partial class AddAddress
    {
        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.AddressForm AddressForm;
    }
}
