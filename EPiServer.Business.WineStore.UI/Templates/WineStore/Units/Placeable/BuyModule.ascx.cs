namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Buy buttons of a catalog entry; the base class gives the buy-module script its service URLs,
    /// product link and name.
    /// </summary>
    public partial class BuyModule : BuyModuleControlBase
    {
    }
}
