// Stand-in for the CMS host library (EPiServer.Web.Hosting): the registry of the site's virtual path providers.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web.Hosting;

namespace EPiServer.Web.Hosting
{
    public class VirtualPathHandler
    {
        private static readonly VirtualPathHandler _instance = new VirtualPathHandler();

        public static VirtualPathHandler Instance
        {
            get { return _instance; }
        }

        private readonly Dictionary<VirtualPathProvider, ProviderSettings> _providers = new Dictionary<VirtualPathProvider, ProviderSettings>();

        /// <summary>The registered providers with their configuration (Name etc.): the stand-in registers none, so the site's files are served by ASP.NET itself.</summary>
        public IDictionary<VirtualPathProvider, ProviderSettings> VirtualPathProviders
        {
            get { return _providers; }
        }
    }
}
