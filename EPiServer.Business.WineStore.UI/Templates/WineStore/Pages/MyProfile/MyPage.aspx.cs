/*
 * Profile landing page that sends company administrators to the start page's "CompanyPage" link
 * during init; other users stay and see the wish list.
 */
using System;
using EPiServer.Business.WineStore.Helpers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile
{
    public partial class MyPage : AuthorizedPageBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The redirect runs after base.OnInit.
            if (ProfileHelper.IsCompanyAdmin)
                Response.Redirect(GetPageLinkValueFromStartPage("CompanyPage"));
        }
    }
}
