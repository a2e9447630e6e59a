namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress
{
    /// <summary>
    /// Holds the delivery options of the chosen address, cheapest first. The checkout script
    /// fills it from CheckoutService (GetShippingOptionsForAddress, GetShippingOptionsByAddressId)
    /// and sends the chosen option with the address form.
    /// </summary>
    public partial class DeliveryOptions : CheckoutControlBase
    {
    }
}
