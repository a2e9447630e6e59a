/*
 * Fills a placeable unit with content from the page that the current page's AboutUsPageLink
 * property points to. That page is fetched once per control instance and cached in _aboutUs, and
 * every display property reads from the cached page. If the property is missing, holds no page or
 * has an empty link, the page stays null and each display property returns an empty string. The
 * heading falls back to the page name, and the body is cut down by StripPreviewText with a limit
 * of 400.
 */
using System.Web;
using System.Web.UI.WebControls;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Framework.Localization;
using EPiServer.Personalization;
using EPiServer.Web;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public class AboutUs : ControlBase
    {
        private PageData _aboutUs;

        /// <summary>
        /// Returns null instead of throwing when the named property is absent, is not a page
        /// reference, or points nowhere; only a usable link is passed to DataFactory.
        /// </summary>
        PageData GetPageData(string propertyPageReference)
        {
            var pageReference = CurrentPage.Property[propertyPageReference] as PropertyPageReference;
            if (pageReference == null ||
                pageReference.IsNull ||
                PageReference.IsNullOrEmpty(pageReference.PageLink))
            {
                return null;
            }

            return DataFactory.Instance.GetPage(pageReference.PageLink);
        }

        protected PageData AboutUsPage
        {
            get
            {
                // A null result is never cached, so when the link is missing every access calls
                // GetPageData again.
                if (_aboutUs == null)
                {
                    _aboutUs = GetPageData("AboutUsPageLink");
                }
                return _aboutUs;
            }
        }

        protected string Heading
        {
            get
            {
                if (AboutUsPage == null)
                {
                    return string.Empty;
                }
                // If the Heading value is absent or is not a string, the page name is used
                // instead.
                return AboutUsPage["Heading"] as string ?? AboutUsPage.PageName;
            }
        }

        protected string AboutUsImage
        {
            get
            {
                if (AboutUsPage != null)
                {
                    return AboutUsPage.GetXhtmlProperty("AboutUsImage");
                }
                return string.Empty;
            }
        }

        protected string AboutUsPageLink
        {
            get
            {
                if (AboutUsPage != null)
                {
                    return AboutUsPage.LinkURL;
                }
                return string.Empty;
            }
        }

        protected string FindOutMore
        {
            get { return Translate("/WineStore/Home/ContentBox/FindOutMore"); }
        }

        protected string MainBody
        {
            get
            {
                // The IsNull check protects the ToString call below, so an empty body gives an
                // empty string rather than a preview.
                if (AboutUsPage == null || AboutUsPage.Property["MainBody"].IsNull)
                {
                    return string.Empty;
                }
                return AboutUsPage.Property["MainBody"].ToString().StripPreviewText(400);
            }
        }
    }
}
