// Stand-in for the CMS host library (EPiServer.Web): the friendly-URL rewriter and the host's own initialization module.
using System;
using System.Text;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;

namespace EPiServer.Web
{
    public class UrlRewriteProvider
    {
        /// <summary>Whether friendly URLs are switched on for the site.</summary>
        public static bool IsFurlEnabled
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>Rewrites the builder in place from the internal to the friendly form; internalObject is the PageReference or null.</summary>
        public bool ConvertToExternal(UrlBuilder url, object internalObject, Encoding toEncoding)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>The host's web initialization; other modules declare a dependency on it.</summary>
    public class InitializationModule : IInitializableModule
    {
        public void Initialize(InitializationEngine context)
        {
        }

        public void Uninitialize(InitializationEngine context)
        {
        }

        public void Preload(string[] parameters)
        {
        }
    }
}
