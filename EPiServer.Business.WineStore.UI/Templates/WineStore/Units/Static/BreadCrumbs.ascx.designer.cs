namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class BreadCrumbs
    {
        protected global::EPiServer.Web.WebControls.PageList EpiBreadCrumps;
    }
}
