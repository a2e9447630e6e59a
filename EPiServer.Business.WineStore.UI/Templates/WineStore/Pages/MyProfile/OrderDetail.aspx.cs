/*
 * Order detail page in the profile area; the OrderDetail module shows the order, and the page
 * supplies the link back to the order list.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail;
using EPiServer.Business.Commerce.Extensions;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile
{
    public partial class OrderDetail : AuthorizedPageBase
    {
        protected string MyOrderPageUrl
        {
            get
            {
                // Link to the order list page, read from the start page's "MyOrderPage" property.
                return GetPageLinkValueFromStartPage("MyOrderPage");
            }
        }
    }
}
