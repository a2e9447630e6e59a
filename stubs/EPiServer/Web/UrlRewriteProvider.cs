// Stand-in for the CMS host library (EPiServer.Web): the friendly-URL rewriter.
using System;
using System.Text;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;

namespace EPiServer.Web
{
    public class UrlRewriteProvider
    {
        /// <summary>Whether friendly URLs are switched on for the site: never in the stand-in, which serves the internal URLs (template path and "?id=").</summary>
        public static bool IsFurlEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// Rewrites the builder in place from the internal to the friendly form; internalObject is the PageReference or
        /// null. Without friendly URLs the internal URL is the external one: the builder is left as it is.
        /// </summary>
        public bool ConvertToExternal(UrlBuilder url, object internalObject, Encoding toEncoding)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url");
            }
            return true;
        }
    }
}
