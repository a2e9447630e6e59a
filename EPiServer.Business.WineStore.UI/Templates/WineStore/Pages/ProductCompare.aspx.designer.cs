namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    public partial class ProductCompare
    {
        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.BreadCrumbs BreadCrumbs;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.WineCompareModule wineCompare;
    }
}
