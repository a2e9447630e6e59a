using System;
using System.Web.UI.WebControls;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce.Website;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.WishList
{
    /// <summary>
    /// Lists the products in the current user's wish list; a row's "Remove" command (with the
    /// line item id as argument) takes the product out of the list.
    /// </summary>
    public partial class WishList : ControlBase
    {
        protected const string RemoveCommandName = "Remove";

        protected override void OnInit(EventArgs e)
        {
            // Hooked in OnInit so the handler is in place before postback events are raised.
            WishListItems.ItemCommand += WishListItems_ItemCommand;
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // On postback the rows come back from view state.
            if (!IsPostBack)
            {
                BindData(new WishListController(SiteContext.Current.LanguageName).WishListProducts);
            }
        }

        private void WishListItems_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            int lineItemId;
            if (e.CommandName == RemoveCommandName && int.TryParse(Convert.ToString(e.CommandArgument), out lineItemId))
            {
                BindData(new WishListController(SiteContext.Current.LanguageName).RemoveFromWishList(lineItemId));
            }
        }

        private void BindData(WishListResult result)
        {
            WishListItems.DataSource = result.Items;
            WishListItems.DataBind();

            // The controller gives a message only when the list is empty.
            EmptyMessage.Text = result.Message;
            EmptyMessage.Visible = !string.IsNullOrEmpty(result.Message);
        }
    }
}
