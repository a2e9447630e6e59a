/*
 * Settings page where Save updates account details and mailing list choices and then reloads the
 * same URL, while Cancel posts to the page linked as "MyPageLink" on the start page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MySettings;
using EPiServer.Business.Commerce.Extensions;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile
{
    public partial class MySettings : AuthorizedPageBase
    {
        protected override void OnInit(EventArgs e)
        {
            CancelCommand.PostBackUrl = GetPageLinkValueFromStartPage("MyPageLink");
            SaveCommand.Click += new EventHandler(SaveCommand_Click);
            // Pressing Enter in the form triggers Save.
            Page.Form.DefaultButton = SaveCommand.UniqueID;
            base.OnInit(e);
        }

        /// <summary>
        /// Both updates run only when the page is valid, so a failed validator saves nothing.
        /// </summary>
        private void SaveCommand_Click(object sender, EventArgs e)
        {
            if (Page.IsValid)
            {
                AccountDetailsControl.UpdateAccountDetails();
                ProfileDetailsControl.UpdateMailList();

                // Redirecting to the raw URL reloads the page with a GET, so refreshing the
                // browser does not post the form again.
                Response.Redirect(Request.RawUrl);
            }
        }
    }
}
