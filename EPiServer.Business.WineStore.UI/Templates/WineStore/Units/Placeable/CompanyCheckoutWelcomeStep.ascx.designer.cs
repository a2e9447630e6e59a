namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class CompanyCheckoutWelcomeStep
    {
        protected global::System.Web.UI.WebControls.Panel LoginPanel;

        protected global::System.Web.UI.WebControls.HyperLink LoginLink;

        protected global::System.Web.UI.WebControls.Panel WelcomePanel;

        protected global::System.Web.UI.WebControls.Literal ContactName;

        protected global::System.Web.UI.WebControls.Literal CompanyName;
    }
}
