namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile
{
    public partial class OrderDetail
    {
        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail.OrderDetail OrderDetailModule;
    }
}
