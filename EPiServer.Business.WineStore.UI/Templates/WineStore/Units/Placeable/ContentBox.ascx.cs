/*
 * Renders a box for a page that the current page points to through one of its page-reference
 * properties. PageLinkProperty names that property. The PageData getter reads the reference from
 * CurrentPage, loads the target page once and keeps it for the request. NavigateUrl, Heading and
 * Description all read from that cached page. When nothing can be resolved, they fall back to "#"
 * or an empty string, so the markup always gets a usable value.
 */
using EPiServer.Core;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// This defines the codebehind class for the ContentBox control.
    /// </summary>
    /// <remarks>
    /// The ContentBox control is used to show box with a title, description,
    /// link to more detailed information and a image.
    /// </remarks>
    public class ContentBox : EPiServer.UserControlBase
    {
        /// <summary>
        /// Name of the property read from the linked page, not from the current page.
        /// </summary>
        private const string DescriptionProperty = "Description";
        /// <summary>
        /// Holds the linked page after the first successful load. It stays null while no page can
        /// be resolved, so a failed lookup is tried again on each access.
        /// </summary>
        private PageData _pageData;

        #region Properties
        /// <summary>
        /// Gets Localized "FindOutMore" string.
        /// </summary>
        /// <value>The find out more.</value>
        protected string FindOutMore
        {
            get
            {
                // The text comes from the language resources and is not a page property, so every
                // box shows the same wording.
                return LanguageManager.Instance.Translate("/WineStore/Home/ContentBox/FindOutMore");
            }
        }

        /// <summary>
        /// Gets the linked page data.
        /// </summary>
        /// <value>The page data.</value>
        protected PageData PageData
        {
            get
            {
                // The cache is consulted first, so DataFactory is asked at most once per control
                // instance once a page has been found.
                if (this._pageData == null)
                {
                    // If no property name was configured, or there is no current page, the result
                    // is null without caching.
                    if (string.IsNullOrEmpty(this.PageLinkProperty) || CurrentPage == null)
                    {
                        return null;
                    }

                    // The "as" cast gives null when the named property is not a page reference,
                    // and that is handled by the next check.
                    EPiServer.Core.PropertyPageReference pageRef =
                        this.CurrentPage.Property[this.PageLinkProperty] as EPiServer.Core.PropertyPageReference;

                    // All three guards must pass: the property exists, it has a value, and the
                    // link it holds is not empty. Otherwise _pageData stays null.
                    if ((pageRef != null) && !pageRef.IsNull && !PageReference.IsNullOrEmpty(pageRef.PageLink))
                    {
                        this._pageData = DataFactory.Instance.GetPage(pageRef.PageLink);
                    }
                }

                return this._pageData;
            }
        }

        /// <summary>
        /// Gets NavigateUrl to linked content page.
        /// </summary>
        /// <value>The navigate URL.</value>
        protected string NavigateUrl
        {
            get
            {
                if (this.PageData != null)
                {
                    // Uses the linked page's own LinkURL, so the box follows the page wherever it
                    // is published.
                    return this.PageData.LinkURL;
                }

                // "#" keeps the anchor valid but going nowhere when no page is linked.
                return "#";
            }
        }

        /// <summary>
        /// Gets the heading.
        /// </summary>
        /// <value>The heading.</value>
        protected string Heading
        {
            get
            {
                if (this.PageData == null)
                {
                    return string.Empty;
                }

                // A Heading value that is null or not a string falls back to the page name. For
                // example, a page with no Heading but named "Red Wines" shows "Red Wines".
                return (this.PageData["Heading"] as string) ?? PageData.PageName;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        protected string Description
        {
            get
            {
                if (this.PageData == null)
                {
                    return string.Empty;
                }

                // A missing Description property gives an empty string. A property whose value is
                // not a string gives null through the "as" cast.
                string description = PageData.Property[DescriptionProperty] == null
                                         ? string.Empty
                                         : PageData.Property[DescriptionProperty].Value as string;

                // Description is returned already HTML-encoded, unlike Heading.
                return this.Server.HtmlEncode(description);
            }
        }

        /// <summary>
        /// Property that holds information where a page property on the current page, refering to
        /// the page that provides the data that should be shown in this control.
        /// </summary>
        /// <remarks>
        /// The refered to page must have the properties: Heading, Description and Image
        /// </remarks>
        public string PageLinkProperty { get; set; }

        #endregion

    }
}
