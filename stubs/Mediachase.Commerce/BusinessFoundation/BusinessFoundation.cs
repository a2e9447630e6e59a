// Stand-in for the commerce host library (Mediachase.BusinessFoundation, .Configuration): admin navigation, cached UI definitions and the business-object configuration.
using System;
using System.Configuration;
using System.Data;
using Mediachase.Commerce.Core;
using Mediachase.Data.Provider;

namespace Mediachase.BusinessFoundation
{
    /// <summary>The back office's navigation; items are kept in the NavigationItem table of the commerce database.</summary>
    public static class NavigationManager
    {
        /// <summary>Adds (or replaces) the item of a tab that runs the given client script.</summary>
        public static void AddClientScriptItem(string tabId, int order, string text, string clientScript, string permission)
        {
            var command = new DataCommand
            {
                ConnectionString = CoreConfiguration.Instance.Connection.AppDatabase,
                CommandType = CommandType.Text,
                CommandText = "INSERT OR REPLACE INTO NavigationItem (TabId, ClientScript, Ordering, Text, Permission) VALUES (@TabId, @ClientScript, @Ordering, @Text, @Permission)",
                Parameters = new DataParameters
                {
                    new DataParameter("TabId", tabId, DataParameterType.NVarChar, 100),
                    new DataParameter("ClientScript", clientScript, DataParameterType.NVarChar, 1024),
                    new DataParameter("Ordering", order, DataParameterType.Int),
                    new DataParameter("Text", text, DataParameterType.NVarChar, 256),
                    new DataParameter("Permission", permission, DataParameterType.NVarChar, 256)
                }
            };
            DataService.ExecuteNonExec(command);
        }
    }

    /// <summary>Builds the back office's views; the stand-in keeps no view definitions, so its cache is always empty.</summary>
    public static class XmlBuilder
    {
        public static void ClearCache()
        {
        }
    }

    /// <summary>The back office's commands; the stand-in keeps no command definitions, so its cache is always empty.</summary>
    public static class XmlCommand
    {
        public static void ClearCache()
        {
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
