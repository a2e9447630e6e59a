// Stand-in for the CMS host library (EPiServer.Configuration): the site settings.
using System;
using EPiServer.Core;

namespace EPiServer.Configuration
{
    public class Settings
    {
        private static readonly Lazy<Settings> _instance = new Lazy<Settings>(() => new Settings { SiteDisplayName = PageStore.Current.SiteDisplayName });

        /// <summary>Settings of the current site (read from the site's page data).</summary>
        public static Settings Instance
        {
            get { return _instance.Value; }
        }

        public string SiteDisplayName { get; set; }
    }
}
