using System;
using System.Text;
using System.Web.Security;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Web;
using Mediachase.Commerce.Orders.Managers;
using System.Web;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units
{
    /// <summary>
    /// Base for the store's user controls, with start-page links, a login URL that carries a return
    /// address, and country names.
    /// </summary>
    public class ControlBase : UserControlBase
    {
        /// <summary>
        /// Gets or sets the CSS class.
        /// </summary>
        /// <value>The CSS class.</value>
        public string CssClass { get; set; }

        /// <summary>
        /// Gets my wish list page URL.
        /// </summary>
        /// <value>My wish list page URL.</value>
        protected string MyWishListPageUrl
        {
            get
            {
                // With no wish-list link on the start page, the start page itself is used.
                PageReference wishlistLink = StartPageData["MyWishListPageLink"] as PageReference;
                return wishlistLink == null
                           ? PageReference.StartPage.GetFriendlyPageLink()
                           : wishlistLink.GetFriendlyPageLink();
            }
        }

        /// <summary>
        /// Each read fetches the start page again, so callers that read it several times make
        /// several lookups.
        /// </summary>
        protected PageData StartPageData
        {
            get
            {
                return DataFactory.Instance.GetPage(PageReference.StartPage);
            }
        }

        /// <summary>
        /// Gets the page link value from start page.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        protected virtual string GetPageLinkValueFromStartPage(string propertyName)
        {
            return PageHelper.GetPageLinkValueFromStartPage(propertyName);
        }

        /// <summary>
        /// Gets the login URL.
        /// </summary>
        /// <value>The login URL.</value>
        protected string LoginUrl
        {
            get
            {
                string loginUrl = string.Empty;
                PageReference loginPageLink = StartPageData == null
                                                  ? PageReference.EmptyReference
                                                  : StartPageData["LoginPageLink"] as PageReference;
                // With no login page set, the forms-authentication login URL is used.
                if (PageReference.IsNullOrEmpty(loginPageLink))
                {
                    loginUrl = FormsAuthentication.LoginUrl;
                }
                else
                {
                    PageData loginPage = DataFactory.Instance.GetPage(loginPageLink);

                    // A login page that cannot be found gives an empty base URL, and the return
                    // link is still added to it.
                    loginUrl = loginPage == null ? string.Empty : loginPage.LinkURL;
                }

                return AddReturnLink(loginUrl);
            }
        }

        /// <summary>
        /// Adds the return link.
        /// </summary>
        /// <param name="loginUrl">The login URL.</param>
        /// <returns></returns>
        protected string AddReturnLink(string loginUrl)
        {
            // A ReturnUrl already in the request is passed on, so a chain of login redirects keeps
            // the first target.
            string returnUrl = Request["ReturnUrl"];

            if (String.IsNullOrEmpty(returnUrl))
            {
                // Otherwise the current raw URL is made absolute against the site URL.
                returnUrl = UriSupport.Combine(UriSupport.SiteUrl.AbsoluteUri, Request.RawUrl);
            }
            var urlBuilder = new UrlBuilder(loginUrl);
            urlBuilder.QueryCollection.Add("ReturnUrl", returnUrl);

            // With friendly URLs on, the link is rewritten to its external form before it is
            // returned.
            if (UrlRewriteProvider.IsFurlEnabled)
            {
                EPiServer.Global.UrlRewriteProvider.ConvertToExternal(urlBuilder, null, Encoding.UTF8);
            }
            return urlBuilder.ToString();
        }

        protected bool IsAuthenticated
        {
            get
            {
                return HttpContext.Current.User.Identity.IsAuthenticated;
            }
        }

        /// <summary>
        /// Gets the name of the country.
        /// </summary>
        /// <param name="countryCode">The country code.</param>
        /// <returns></returns>
        protected string GetCountryName(object countryCode)
        {
            if (countryCode == null)
            {
                return string.Empty;
            }

            // Get the country name by language code; a code not in the country table (or no longer
            // active) gives an empty name.
            var countries = CountryManager.GetCountry(countryCode.ToString(), false).Country;
            return countries.Count == 0 ? string.Empty : countries[0]["Name"].ToString().ToHtmlEncoded();
        }
    }
}
