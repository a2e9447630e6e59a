namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress
{
    public partial class OtherAddresses
    {
        protected global::System.Web.UI.WebControls.Repeater AddressList;
    }
}
