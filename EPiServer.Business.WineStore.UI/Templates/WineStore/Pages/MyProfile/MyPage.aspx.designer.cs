namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile
{
    public partial class MyPage
    {
        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.WishList.WishList WishListItemList;
    }
}
