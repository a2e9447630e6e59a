namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class CheckoutAddressStep
    {
        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.DeliveryAddress DeliveryAddress;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.PrimaryAddress PrimaryAddress;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.AddAddress AddAddressCommand;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.OtherAddresses OtherAddressList;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.DeliveryOptions DeliveryOptions;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.AddressForm BillingAddressForm;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.PrimaryAddress PrimaryBillingAddress;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.AddAddress AddBillingAddressCommand;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.OtherAddresses OtherBillingAddressList;
    }
}
