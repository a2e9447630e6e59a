namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    public partial class ShoppingBasket
    {
        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.ShoppingBasketHeader HeaderPanel;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.ShoppingBasketItemList ItemListControl;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.BasketPromotion PromotionControl;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.BasketSummary SummaryControl;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.YouMayAlsoLike YouMayAlsoLikeControl;

        protected global::System.Web.UI.WebControls.LinkButton UpdateBasket;

        protected global::System.Web.UI.WebControls.LinkButton GotoCheckout;
    }
}
