// Stand-in for the commerce host library: where the stand-in keeps its state (web root files, session values).
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;

namespace Mediachase.Commerce
{
    internal static class HostState
    {
        private static readonly Dictionary<string, object> _noSession = new Dictionary<string, object>();

        /// <summary>A path under the web root, e.g. "App_Data/Countries.xml".</summary>
        public static string MapPath(string relativePath)
        {
            return Path.Combine(HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory, relativePath);
        }

        /// <summary>A value of the visitor's session (of the process when there is no session).</summary>
        public static T Get<T>(string key)
        {
            var session = HttpContext.Current == null ? null : HttpContext.Current.Session;
            object value;
            if (session != null) value = session[key];
            else lock (_noSession) _noSession.TryGetValue(key, out value);
            return value is T ? (T)value : default(T);
        }

        public static void Set(string key, object value)
        {
            var session = HttpContext.Current == null ? null : HttpContext.Current.Session;
            if (session != null) session[key] = value;
            else lock (_noSession) _noSession[key] = value;
        }
    }
}
