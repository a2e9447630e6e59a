/*
 * Restricts a page to company administrators: anyone else is redirected to the page linked from
 * the start page's MyPageLink property before the inherited login check runs.
 */
using System;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Web;

namespace EPiServer.Business.WineStore
{
    public class CompanyAuthorizedPageBase : AuthorizedPageBase
    {
        private const string MyPagePropertyName = "MyPageLink";
        protected override void OnInit(System.EventArgs e)
        {
            if (!ProfileHelper.IsCompanyAdmin)
            {
                string redirectUrl = GetPageLinkValueFromStartPage(MyPagePropertyName);
                Response.Redirect(redirectUrl);
            }
            base.OnInit(e);
        }
    }
}
