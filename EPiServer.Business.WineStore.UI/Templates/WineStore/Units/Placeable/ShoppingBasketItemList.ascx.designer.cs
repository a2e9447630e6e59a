namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class ShoppingBasketItemList
    {
        protected global::System.Web.UI.WebControls.Repeater ItemList;
    }
}
