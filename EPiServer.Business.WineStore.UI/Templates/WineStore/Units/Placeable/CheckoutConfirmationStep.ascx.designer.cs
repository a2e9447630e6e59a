namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class CheckoutConfirmationStep
    {
        protected global::System.Web.UI.WebControls.HyperLink ContinueShoppingLink;

        protected global::System.Web.UI.WebControls.HyperLink MyOrdersLink;
    }
}
