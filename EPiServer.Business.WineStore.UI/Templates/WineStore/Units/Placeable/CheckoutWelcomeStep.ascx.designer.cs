namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class CheckoutWelcomeStep
    {
        protected global::System.Web.UI.WebControls.HyperLink LoginLink;

        protected global::System.Web.UI.WebControls.HyperLink CreateAccountLink;
    }
}
