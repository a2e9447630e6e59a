namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress
{
    public partial class MultipleDeliveryOptions
    {
        protected global::System.Web.UI.WebControls.Repeater LineItemList;
    }
}
