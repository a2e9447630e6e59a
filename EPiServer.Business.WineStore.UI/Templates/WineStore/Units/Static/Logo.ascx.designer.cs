namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class Logo
    {
        protected global::System.Web.UI.WebControls.HyperLink Logotype;
    }
}
