using System;
using EPiServer.Core;
using EPiServer.Web;
using EPiServer.Business.Commerce;
using System.Text;
using System.Web;
using System.Web.Security;

namespace EPiServer.Business.WineStore
{
    /// <summary>
    /// Sends anonymous visitors to the login page before the page initialises, passing the current
    /// address as ReturnUrl.
    /// </summary>
    public class AuthorizedPageBase : EPiServer.Business.Commerce.PageBase
    {
        private const string QueryStringKey = "ReturnUrl";
        private DataFactory _dataFactory;
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthorizedPageBase"/> class.
        /// </summary>
        public AuthorizedPageBase()
            : this(DataFactory.Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthorizedPageBase"/> class.
        /// </summary>
        /// <param name="dataFactory">The data factory.</param>
        public AuthorizedPageBase(DataFactory dataFactory)
        {
            _dataFactory = dataFactory;
        }

        /// <summary>
        /// Gets the start page data.
        /// </summary>
        protected PageData StartPageData
        {
            get
            {
                return _dataFactory.GetPage(PageReference.StartPage);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Init" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            if (HttpContext.Current == null || !HttpContext.Current.Request.IsAuthenticated)
            {
                // The start page's "LoginPageLink" property is used first. The forms
                // authentication login URL is the fallback when it is unset or the page cannot be
                // loaded.
                PageReference loginPage = StartPageData == null ? PageReference.EmptyReference : StartPageData["LoginPageLink"] as PageReference;
                string loginUrl = string.Empty;
                if (PageReference.IsNullOrEmpty(loginPage))
                {
                    loginUrl = FormsAuthentication.LoginUrl;
                }
                else
                {
                    PageData loginPageData = _dataFactory.GetPage(loginPage);
                    loginUrl = loginPageData == null ? FormsAuthentication.LoginUrl : loginPageData.LinkURL;
                }
                // Response.Redirect(string) ends the response, so base.OnInit does not run for
                // anonymous requests.
                Response.Redirect(AddReturnLink(loginUrl));
            }
            base.OnInit(e);
        }

        /// <summary>
        /// Adds the return query string with value as current url.
        /// </summary>
        /// <param name="link">String value of PageReference.</param>
        /// <returns>A url with query string if it does contains in link else returns an orginal link.</returns>
        protected string AddReturnLink(string link)
        {
            // An incoming ReturnUrl is kept, so a chain of redirects returns to the first page
            // asked for rather than to an intermediate one.
            string returnUrl = Request[QueryStringKey];
            if (string.IsNullOrEmpty(returnUrl))
            {
                returnUrl = UriSupport.Combine(UriSupport.SiteUrl.AbsoluteUri, Request.RawUrl);
            }
            UrlBuilder url = new UrlBuilder(new Uri(link, UriKind.RelativeOrAbsolute));
            url.QueryCollection.Add(QueryStringKey, returnUrl);
            // With friendly URLs on, the built link is turned into its external form before it is
            // returned.
            if (UrlRewriteProvider.IsFurlEnabled)
            {
                Global.UrlRewriteProvider.ConvertToExternal(url, null, Encoding.UTF8);
            }
            return url.ToString();
        }

        /// <summary>
        /// Gets this pages value from start pages reference.
        /// </summary>
        /// <param name="propertyName">A text string of properties name.</param>
        /// <returns>URL to a page.</returns>
        protected virtual string GetPageLinkValueFromStartPage(string propertyName)
        {
            return EPiServer.Business.WineStore.Helpers.PageHelper.GetPageLinkValueFromStartPage(propertyName);
        }
    }
}
