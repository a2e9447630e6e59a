namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.WishList
{
    public partial class WishList
    {
        protected global::System.Web.UI.WebControls.Repeater WishListItems;

        protected global::System.Web.UI.WebControls.Literal EmptyMessage;
    }
}
