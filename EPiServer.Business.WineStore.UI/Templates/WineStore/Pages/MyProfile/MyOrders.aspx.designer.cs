namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile
{
    public partial class MyOrders
    {
        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MyOrders.OrdersHistory OrderHistory;
    }
}
