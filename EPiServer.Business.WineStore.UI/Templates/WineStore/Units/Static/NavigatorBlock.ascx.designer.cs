namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class NavigatorBlock
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl FooterContainer;
    }
}
