/*
 * Newsletter sign-up box. It gives the markup the URLs it needs (the captcha page and the
 * newsletter service endpoint) and registers the client script that performs the sign-up.
 * NewsLetterContent supplies the text shown in the box. The current page's NewsletterContent is
 * used when present, otherwise the start page's value. All URLs go through
 * UriSupport.ResolveUrlBySettings, so they follow the site's URL settings and not the request
 * path.
 */
using System;
using System.Linq;
using EPiServer;
using EPiServer.Core;
using EPiServer.PlugIn;
using EPiServer.Business.Commerce.Extensions;
namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Class to add the newsletter sign up to a Page
    /// </summary>
    public class Newsletter : ControlBase
    {
        /// <summary>
        /// Gets the URL of the Captcha page.
        /// </summary>
        /// <value><c>UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Pages/Captcha.aspx")</c>.</value>
        public string BaseUrl
        {
            get
            {
                // Resolved on each read, nothing is cached.
                return UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Pages/Captcha.aspx");
            }
        }

        /// <summary>
        /// Gets the service URL.
        /// </summary>
        /// <value>URL to NewsletterService service.</value>
        protected string ServiceUrl
        {
            get
            {
		        // The trailing slash lets client code append operation names directly.
		        return UriSupport.ResolveUrlBySettings("~/Services/NewsletterService.svc/");
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Load"/> event.
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/> that contains the event data.</param>
        /// <remarks>
        /// <para>
        /// Registers jquery scripts for validation and the ajax functionality for sign up.
        /// </para>
        /// </remarks>
        protected override void OnLoad(EventArgs e)
        {
            // The base load handling runs before the script is registered.
            base.OnLoad(e);
            // Registered under a fixed key, so several newsletter boxes on one page still include
            // the script once.
            Page.RegisterClientScriptFile("jquery.newsletter.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.newsletter.js"));
        }

        /// <summary>
        /// Gets the newsletter content to show.
        /// </summary>
        /// <value>The news letter content.</value>
        /// <remarks>String is taken from CurrentPage or StartPageData NewsletterContent.</remarks>
        protected string NewsLetterContent
        {
            get
            {
                // The current page wins when it has any value. A non-string value then yields null
                // rather than falling back to the start page.
                if (CurrentPage["NewsletterContent"] != null)
                {
                    return CurrentPage["NewsletterContent"] as string;
                }
        
                // Can be null when the start page has no string value either.
                return StartPageData["NewsletterContent"] as string;
            }
        }
    }
}
