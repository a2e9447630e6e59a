/*
 * Wish list page in the profile area with an empty load handler; its content comes from its markup
 * controls.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.WishList;
using EPiServer.Business.Commerce.Extensions;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile
{
    public partial class WishList : AuthorizedPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        { }
    }
}
