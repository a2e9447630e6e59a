/*
 * Site-wide master page. On load it writes the anti-forgery token key into a "tokenKey" response
 * cookie, asking the helper to generate a key first when none exists. It also sets the HTML title
 * to the page name, separator and site display name, and adds a Facebook XML namespace to the html
 * element when the user agent contains "facebook" in any letter case.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static;
using EPiServer.Core;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.MasterPages
{
    public class WineStore : System.Web.UI.MasterPage
    {
        // Format {0} : page title, {1} : title separator, {2} : site description
        private const string TitleFormat = "{0}{1}{2}";
        /// <summary>
        /// Default separator between the page name and the site name; it can be changed through
        /// TitleSeparator before OnLoad builds the title.
        /// </summary>
        private string _titleSeparator = " - ";

        protected HtmlGenericControl DocumentHtml;
        protected HtmlTitle PageTitle;
        protected AddToBasketPopupModule addToBasketPopup;
        protected HeaderModule HeaderArea;
        protected ContentPlaceHolder MainContentArea;
        protected FooterModule FooterArea;

        public string TitleSeparator
        {
            get { return _titleSeparator; }
            set { _titleSeparator = value; }
        }

        /// <summary>
        /// Asks the helper to generate a key when its current key is null or empty, then returns
        /// whatever the helper now holds.
        /// </summary>
        protected string CurrentTokenKey
        {
            get
            {
                if (string.IsNullOrEmpty(AntiForgeryHelper.Instance.CurrentTokenKey))
                {
                    AntiForgeryHelper.Instance.GenerateTokenKey();
                }

                return AntiForgeryHelper.Instance.CurrentTokenKey;
            }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set replaces an existing "tokenKey" cookie in the response rather than adding a
            // second one.
            Response.Cookies.Set(new System.Web.HttpCookie("tokenKey", CurrentTokenKey));

            var pageBase = this.Page as EPiServer.PageBase;
            if (pageBase != null && PageTitle != null)
            {
                // Skipped when the page is not an EPiServer PageBase or there is no title control.
                // Example: page name "Reds", separator " - " and site name "Cellar" give "Reds -
                // Cellar".
                PageTitle.Text = string.Format(TitleFormat, pageBase.CurrentPage.Property["PageName"].ToWebString(), TitleSeparator,
                    EPiServer.Configuration.Settings.Instance.SiteDisplayName);
            }

            //  Must declare doc type as xmlns if crawler is facebook.
            if (this.Request.UserAgent != null && this.Request.UserAgent.ToUpperInvariant().Contains("FACEBOOK"))
            {
                // The user agent is upper-cased before the check, so any letter case matches.
                DocumentHtml.Attributes["xmlns:fb"] = "http://www.facebook.com/2008/fbml";
            }
        }
    }
}
