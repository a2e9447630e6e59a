namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MyOrders
{
    public partial class OrdersHistory
    {
        protected global::System.Web.UI.WebControls.Repeater OrderList;

        protected global::System.Web.UI.WebControls.PlaceHolder NoOrdersView;
    }
}
