// Stand-in for the commerce host library (Mediachase.BusinessFoundation, .Configuration): admin navigation, cached UI definitions and the business-object configuration.
using System;
using System.Configuration;

namespace Mediachase.BusinessFoundation
{
    public static class NavigationManager
    {
        public static void AddClientScriptItem(string tabId, int order, string text, string clientScript, string permission)
        {
            throw new NotImplementedException();
        }
    }

    public static class XmlBuilder
    {
        public static void ClearCache()
        {
            throw new NotImplementedException();
        }
    }

    public static class XmlCommand
    {
        public static void ClearCache()
        {
            throw new NotImplementedException();
        }
    }
}

namespace Mediachase.BusinessFoundation.Configuration
{
    /// <summary>The business-object configuration section (element "businessFoundation").</summary>
    public class BusinessFoundationConfigurationSection : ConfigurationSection
    {
        public const string SectionName = "businessFoundation";

        public static BusinessFoundationConfigurationSection Instance =>
            (ConfigurationManager.GetSection(SectionName) as BusinessFoundationConfigurationSection) ?? new BusinessFoundationConfigurationSection();

        [ConfigurationProperty("connection")]
        public ConnectionElement Connection => (ConnectionElement)this["connection"];
    }

    public class ConnectionElement : ConfigurationElement
    {
        [ConfigurationProperty("database")]
        public string Database => (string)this["database"];
    }
}
