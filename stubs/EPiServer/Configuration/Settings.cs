// Stand-in for the CMS host library (EPiServer.Configuration): the site settings.
using System;

namespace EPiServer.Configuration
{
    public class Settings
    {
        /// <summary>Settings of the current site.</summary>
        public static Settings Instance
        {
            get { throw new NotImplementedException(); }
        }

        public string SiteDisplayName { get; set; }
    }
}
