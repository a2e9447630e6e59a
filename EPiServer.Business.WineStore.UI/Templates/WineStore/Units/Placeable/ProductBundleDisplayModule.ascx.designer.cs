namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class ProductBundleDisplayModule
    {
        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.AssetImage PrimaryImage;

        protected global::System.Web.UI.WebControls.ListView ProductAttributes;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.BuyModule BuyModule;
    }
}
