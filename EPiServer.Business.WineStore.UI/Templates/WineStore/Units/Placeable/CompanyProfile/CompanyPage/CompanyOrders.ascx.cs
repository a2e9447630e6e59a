/*
 * Gives the company order list markup what its scripts need: the order service address, a page
 * size of five, and a link prefix for the order detail page to which an order id is appended. On
 * load it registers the order list script and the pager script.
 */
using System;
using System.Web;
using EPiServer.Business.Commerce.Extensions;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.CompanyPage
{
    public class CompanyOrders : ControlBase
    {
        protected const int ItemPerPage = 5;

        private string _companyOrderDetailPageLink;

        protected string ServiceUrl
        {
            get { return UriSupport.ResolveUrlBySettings("~/Services/CompanyOrderService.svc/"); }
        }

        protected string LinkToCompanyOrderDetailPage
        {
            get
            {
                if (string.IsNullOrEmpty(_companyOrderDetailPageLink))
                {
                    // Produces '<detail page link>?OrderId='. The result always contains
                    // '?OrderId=', so it is never empty and is built only once per instance.
                    _companyOrderDetailPageLink = String.Format("{0}?{1}=", GetPageLinkValueFromStartPage("CompanyOrderDetail"),
                        "OrderId");
                }

                return _companyOrderDetailPageLink;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            Page.RegisterClientScriptFile("jquery.companyorderlist.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.companyorderlist.js"));
            Page.RegisterClientScriptFile("jquery.pager.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.pager.js"));
        }
    }
}
