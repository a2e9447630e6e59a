// Stand-in for the CMS host library (EPiServer.PlugIn): plug-in attributes (scheduled jobs).
using System;

namespace EPiServer.PlugIn
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class PlugInAttribute : Attribute
    {
        public string DisplayName { get; set; }

        public string Description { get; set; }

        /// <summary>Translation key under which DisplayName/Description are looked up.</summary>
        public string LanguagePath { get; set; }
    }

    /// <summary>Marks a class with a static string Execute() as a scheduled job.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ScheduledPlugInAttribute : PlugInAttribute
    {
    }
}
