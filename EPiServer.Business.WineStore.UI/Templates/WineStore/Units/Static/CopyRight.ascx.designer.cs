namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class CopyRight
    {
        protected FooterLogo footerLogo;
    }
}
