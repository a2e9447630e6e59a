/*
 * Login page that checks a user name and password against the membership provider, issues a
 * non-persistent forms authentication cookie, and redirects to ReturnUrl. ReturnUrl accepts only
 * URLs on this site and otherwise falls back to the start page. The same value becomes the
 * Facebook connect control's success URL. Visitors who are already signed in are sent to the start
 * page on load, and a failed login tells a locked-out account apart from wrong credentials.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using EPiServer.Core;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.Commerce;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Security;
using EPiServer.Business.WineStore.Controllers;
using System.Globalization;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    /// <summary>
    /// Login
    /// </summary>
    public partial class Login : EPiServer.Business.Commerce.PageBase
    {
        #region Properties
        /// <summary>
        /// Gets create account URL
        /// </summary>
        protected string CreateAccountURL
        {
            get
            {
                PageData startPage = DataFactory.Instance.GetPage(PageReference.StartPage);
                PageReference newRegisterPage = startPage["CreateAccountPageLink"] as PageReference;
                return newRegisterPage.GetFriendlyPageLink();
            }
        }

        /// <summary>
        /// Gets Login Advertise Image URL
        /// </summary>
        protected string LoginAdvertiseImage
        {
            get
            {
                PageData startPage = DataFactory.Instance.GetPage(PageReference.StartPage);
                PropertyData property = startPage.Property["LoginAdvertiseImage"];
                if (property == null || property.IsNull)
                {
                    return string.Empty;
                }
                // Returns an empty string instead of null when the value is not a string.
                return (property.Value as string) ?? string.Empty;
            }
        }

        private string ReturnUrl
        {
            get
            {
                // Example: "/wines" becomes the site URL joined with "/wines" and is kept. An
                // absolute URL on another host fails the prefix test and yields the start page
                // link.
                string returnUrl = Request.QueryString["ReturnUrl"];
                // A path on this site (forms authentication sends one) is made absolute as AddReturnLink does.
                if (!string.IsNullOrEmpty(returnUrl) && returnUrl.StartsWith("/", StringComparison.Ordinal))
                {
                    returnUrl = UriSupport.Combine(UriSupport.SiteUrl.AbsoluteUri, returnUrl);
                }
                // Only absolute URLs that start with the site URL are used, compared without
                // regard to case. Foreign URLs go to the start page.
                if (!string.IsNullOrEmpty(returnUrl) && returnUrl.StartsWith(UriSupport.SiteUrl.AbsoluteUri, true, CultureInfo.InvariantCulture))
                {
                    return returnUrl;
                }
                return PageReference.StartPage.GetFriendlyPageLink();
            }
        }
        #endregion
        #region Event
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Set during init, so the Facebook control has its redirect target and its error label
            // before it handles any event.
            connectWithFacebook.SuccessUrl = ReturnUrl;
            connectWithFacebook.ErrorMessageControl = lbloginFailedMessage;
        }
        /// <summary>
        /// Login click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Argument</param>
        protected void LoginButton_Click(object sender, EventArgs e)
        {
            string userName = txtUserName.Text;
            string password = txtPassword.Text;

            // An empty field returns without setting any message.
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                return;
            }

            if (Membership.ValidateUser(userName, password))
            {
                AuthenticateUser(userName);
            }
            else
            {
                // The user is fetched only after a failed check, to choose the message; an unknown
                // name (null user) gets the generic one.
                MembershipUser user = Membership.GetUser(userName);
                if (user != null && user.IsLockedOut)
                {
                    lbloginFailedMessage.Text = Translate("/WineStore/login/accountlocked");
                }
                else
                {
                    lbloginFailedMessage.Text = Translate("/WineStore/login/usernameorpasswordincorrect");
                }
                // Focus returns to the user name box after a failed attempt.
                txtUserName.Focus();
            }
        }

        /// <summary>
        /// Handle account authentication.
        /// </summary>
        /// <param name="userName"></param>
        private void AuthenticateUser(string userName)
        {
            // Passing false makes the cookie non-persistent, so it does not outlive the browser
            // session.
            FormsAuthentication.SetAuthCookie(userName, false);

            // Response.Redirect ends the response here, so nothing after it runs.
            Response.Redirect(ReturnUrl);
        }

        /// <summary>
        /// Raises the <see cref="E:Load"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Signed-in visitors are redirected before the form defaults and scripts are set up.
            if (HttpContext.Current.User.Identity.IsAuthenticated)
            {
                Response.Redirect(PageReference.StartPage.GetFriendlyPageLink());
            }

            // Pressing Enter in the form submits through LoginButton.
            Form.DefaultButton = LoginButton.UniqueID;

            // Registers the jQuery validation plugin script for the login form.
            Page.RegisterStartupClientScriptFile("jquery.validate.min.js",
                UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.validate.min.js"));
        }
        #endregion
    }
}
