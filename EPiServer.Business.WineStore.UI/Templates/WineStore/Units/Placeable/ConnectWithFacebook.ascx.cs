/*
 * Lets an anonymous visitor sign in through Facebook. On load it adds the client script for
 * anonymous visitors and hides the connect block for signed-in ones. When connect data arrives in
 * the hidden field, the change handler passes it with host and site details to the controller,
 * signs in the returned user with a forms cookie and redirects to SuccessUrl.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;

using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Controllers;
using Mediachase.Commerce.Website;
namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class ConnectWithFacebook : ControlBase
    {
        #region Properties

        public string SuccessUrl { get; set; }

        public string FailUrl { get; set; }

        public ITextControl ErrorMessageControl { get; set; }

        public bool IsSendRegisterSuccessEmail { get; set; }

        protected string FacebookAppId { get { return _facebookAppId; } }

        /// <summary>
        /// Read from the current request's identity on each access; OnLoad uses it to choose
        /// between offering the connect block and hiding it.
        /// </summary>
        protected bool IsLoggedIn { get { return HttpContext.Current.User.Identity.IsAuthenticated; } }
        #endregion

        #region Protected methods
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsLoggedIn)
            {
                /*
                 * no need to register jquery library.
                 * assume that jquery library is registered in master page
                */
                Page.RegisterStartupClientScriptFile("jquery.connectWithFacebook.js",
                       UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.connectWithFacebook.js"));
            }
            else
            {
                connectWithFacebook.Visible = false;
            }
        }

        protected void hidConnectData_ValueChanged(object sender, EventArgs e)
        {
            string connectData = hidConnectData.Value;
            // Cleared at once so the data does not stay in the rendered field and come back on a
            // later postback; empty data then ends the handler.
            hidConnectData.Value = string.Empty;

            if (string.IsNullOrEmpty(connectData)) return;

            string siteInfo = string.Format("{0}, {1}", Request.Url.Host, SiteContext.Current.ToString());
            var user = ConnectWithFacebookController.Instance.Connect(connectData, siteInfo);
            // A null user means the controller could not connect; the message appears only if the
            // host set ErrorMessageControl, otherwise the page simply renders again.
            if (user == null)
            {
                // set error message

                if (ErrorMessageControl != null)
                {
                    ErrorMessageControl.Text = Translate("/WineStore/login/connectwithfacebookmessage");
                }

                return;
            }

            // auto sign in
            FormsAuthentication.SetAuthCookie(user.UserName, false);

            // The cookie set above is not persistent, so the sign-in lasts for the browser
            // session; the redirect ends the current response.
            Response.Redirect(SuccessUrl);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Read from appSettings once, when the type is first used, and exposed through
        /// FacebookAppId; null when the key is absent.
        /// </summary>
        private static string _facebookAppId = ConfigurationManager.AppSettings["FacebookAppId"];

        #endregion
    }
}
