/*
 * Lets the visitor switch the current page's language. The first load lists each code the
 * controller returns for the page under its display name, with the page's own language selected. A
 * change redirects to the page's link for the chosen language.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using EPiServer.Business.WineStore.Extensions;

using EPiServer.Core;
using EPiServer.Editor;
using EPiServer.Business.WineStore.Controllers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class LanguagePicker : ControlBase
    {
        #region Constants

        private LanguagePickerController _languageController = new LanguagePickerController();
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                languageList.DataSource = _languageController.GetAllLanguageCodes(CurrentPage.PageLink)
                             .Select(code=>new { Name = LanguagePickerController.GetDisplayName(code), Value=code});
                languageList.DataTextField = "Name";
                languageList.DataValueField = "Value";

                languageList.SelectedValue = CurrentPage.LanguageID;

                languageList.DataBind();
            }
        }

        protected void languageList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The controller gets the page, the current query string, the chosen code and the
            // current URL; the posted hashTag value is then appended before the redirect.
            string link = _languageController.GetAbsoluteLink(CurrentPage.PageLink, Request.QueryString, languageList.SelectedItem.Value, CurrentPage.LinkURL);

            Response.Redirect(UriSupport.ResolveUrlBySettings(string.Format("{0}{1}", link, hashTag.Value)));
        }
    }
}
