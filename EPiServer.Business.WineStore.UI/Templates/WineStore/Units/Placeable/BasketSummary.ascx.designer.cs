namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class BasketSummary
    {
        protected global::System.Web.UI.WebControls.Literal SubTotal;

        protected global::System.Web.UI.WebControls.Literal Discount;

        protected global::System.Web.UI.WebControls.Literal Total;
    }
}
