namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class MainMenu
    {
        protected global::System.Web.UI.WebControls.Repeater MenuContainer;

        protected QuickSearch QuickSearch;
    }
}
