/*
 * Company account page under CompanyAuthorizedPageBase. The details control's edit event shows the
 * edit form. Saving or cancelling that form redirects to the same raw URL, so the page reloads
 * with a new GET instead of continuing the postback.
 */
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.CompanyPage;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.CompanyProfile
{
    public class CompanyPage : CompanyAuthorizedPageBase
    {
        protected CompanyDetails CompanyDetails;
        protected EditCompanyAccount EditCompanyAccountControl;
        protected CompanyOrders OrdersControl;

        protected void EditCompanyAccountControl_SaveSettings(object sender, EventArgs e)
        {
            Response.Redirect(Request.RawUrl);
        }

        protected void EditCompanyAccountControl_CancelSettings(object sender, EventArgs e)
        {
            Response.Redirect(Request.RawUrl);
        }

        protected void CompanyDetails_EditSettings(object sender, EventArgs e)
        {
            EditCompanyAccountControl.Visible = true;
        }
    }
}
