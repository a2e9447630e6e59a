namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class YouMayAlsoLike
    {
        protected global::System.Web.UI.WebControls.Repeater CrossSellList;
    }
}
