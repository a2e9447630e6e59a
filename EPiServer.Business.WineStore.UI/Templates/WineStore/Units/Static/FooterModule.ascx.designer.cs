namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class FooterModule
    {
        protected NavigatorBlock footerNavigatorBlock;

        protected CopyRight copyRight;
    }
}
