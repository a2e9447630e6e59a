namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class FooterLogo
    {
        protected global::System.Web.UI.WebControls.HyperLink LogoImageLink;
    }
}
