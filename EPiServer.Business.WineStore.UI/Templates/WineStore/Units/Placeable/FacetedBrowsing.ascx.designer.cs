namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class FacetedBrowsing
    {
        protected global::System.Web.UI.WebControls.Repeater SelectedFilterList;

        protected global::System.Web.UI.WebControls.Repeater FacetGroupList;
    }
}
