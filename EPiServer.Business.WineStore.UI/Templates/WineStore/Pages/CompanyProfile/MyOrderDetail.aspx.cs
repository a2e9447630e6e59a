/*
 * Company order detail page hosting the order detail module. CompanyPage returns the value
 * GetPageLinkValueFromStartPage gives for "CompanyPage", computed again on each read.
 */
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.WineStore.Extensions;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.CompanyProfile
{
    public class CompanyOrderDetail : CompanyAuthorizedPageBase
    {
        protected EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail.OrderDetail OrderDetailModule;

        protected string CompanyPage
        {
            get
            {
                return this.GetPageLinkValueFromStartPage("CompanyPage");
            }
        }
    }
}
