// Stand-in for the CMS host library (EPiServer.Web): the friendly-URL rewriter.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using EPiServer.Core;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;

namespace EPiServer.Web
{
    public class UrlRewriteProvider
    {
        /// <summary>A friendly page URL below the application root: "[language/]page id/".</summary>
        private static readonly Regex FriendlyPath = new Regex(@"^~/(?:(?<language>[A-Za-z-]+)/)?(?<id>\d+)/$", RegexOptions.Compiled);

        /// <summary>Whether friendly URLs are switched on for the site: always in the stand-in (see ConvertToExternal).</summary>
        public static bool IsFurlEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Rewrites the builder in place from the internal to the friendly form; internalObject is the PageReference or
        /// null. The internal URL of a page of the tree (its template with "?id=") becomes "/[language/]id/" with the
        /// rest of its query, so that a query can be appended to a page link; other URLs are left as they are.
        /// </summary>
        public bool ConvertToExternal(UrlBuilder url, object internalObject, Encoding toEncoding)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url");
            }
            var pageLink = internalObject as PageReference;
            var id = pageLink == null ? null : pageLink.ID.ToString(CultureInfo.InvariantCulture);
            if (id != null && string.IsNullOrEmpty(pageLink.RemoteSite) && url.QueryCollection["id"] == id)
            {
                var language = url.QueryLanguage;
                url.QueryCollection.Remove("id");
                url.QueryLanguage = null;
                url.Path = VirtualPathUtility.ToAbsolute("~/" + (language == null ? string.Empty : language + "/") + id + "/");
            }
            return true;
        }

        /// <summary>Serves a friendly page URL (see ConvertToExternal) by its page's template, the page id and language put in its query.</summary>
        internal void ConvertToInternal(HttpContext context)
        {
            var match = FriendlyPath.Match(context.Request.AppRelativeCurrentExecutionFilePath);
            var page = match.Success ? DataFactory.Instance.GetPage(new PageReference(int.Parse(match.Groups["id"].Value, CultureInfo.InvariantCulture))) : null;
            if (page == null || string.IsNullOrEmpty(page.LinkURL))
            {
                return;
            }
            var url = new UrlBuilder(page.LinkURL);
            if (match.Groups["language"].Success)
            {
                url.QueryLanguage = match.Groups["language"].Value;
            }
            url.MergeQueryCollection(context.Request.QueryString);
            var link = url.ToString();
            context.RewritePath(url.Path, string.Empty, link.Substring(link.IndexOf('?') + 1));
        }
    }
}
