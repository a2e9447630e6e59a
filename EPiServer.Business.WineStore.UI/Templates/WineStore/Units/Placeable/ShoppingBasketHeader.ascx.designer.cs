namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class ShoppingBasketHeader
    {
        protected global::System.Web.UI.WebControls.Literal HeaderText;

        protected global::System.Web.UI.WebControls.HyperLink UpdateBasketLink;

        protected global::System.Web.UI.WebControls.HyperLink GotoCheckoutLink;
    }
}
