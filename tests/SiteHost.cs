using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace EPiServer.Business.WineStore.Tests
{
    /// <summary>
    /// The site/ web application hosted in-process by ASP.NET (its own application domain, its web.config and
    /// bin), as the web server hosts it. Test bodies run inside it; the first request starts the host.
    /// </summary>
    public static class SiteHost
    {
        private static readonly Lazy<Remote> _remote = new Lazy<Remote>(() =>
        {
            var remote = (Remote)ApplicationHost.CreateApplicationHost(typeof(Remote), "/", RequestContext.SiteRoot);
            remote.Start(Path.Combine(Path.GetTempPath(), "winestore-tests-" + Guid.NewGuid().ToString("N")));
            return remote;
        });

        /// <summary>Runs a static test body inside the site's application domain.</summary>
        public static void Run(Action body)
        {
            _remote.Value.Run(body.Method.DeclaringType.AssemblyQualifiedName, body.Method.Name);
        }

        /// <summary>Requests a page of the site through ASP.NET; returns the status code and the response body.</summary>
        public static string Get(string pathAndQuery, out int status)
        {
            return new Browser().Request(pathAndQuery, null, out status);
        }

        /// <summary>A visitor: keeps the cookies the site sets (session, forms authentication) between requests.</summary>
        public class Browser
        {
            private readonly Dictionary<string, string> _cookies = new Dictionary<string, string>();

            public string Location { get; private set; }

            /// <summary>Sets a cookie as the site's scripts do from a service call's response (e.g. the checkout's address names).</summary>
            public void SetCookie(string name, string value)
            {
                _cookies[name] = value;
            }

            /// <summary>GET, or a form POST when form values are given.</summary>
            public string Request(string pathAndQuery, IDictionary<string, string> form, out int status)
            {
                var body = form == null ? null : string.Join("&", form.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
                string[] setCookies;
                string location;
                // Inside the site's domain (a Run body; Start set DataDirectory there) ASP.NET is asked directly.
                var host = AppDomain.CurrentDomain.GetData("DataDirectory") != null ? new Remote() : _remote.Value;
                var html = host.Process(pathAndQuery, body, string.Join("; ", _cookies.Select(c => c.Key + "=" + c.Value)), out status, out setCookies, out location);
                foreach (var cookie in setCookies)
                {
                    var pair = cookie.Split(';')[0].Split(new[] { '=' }, 2);
                    if (pair.Length == 2) _cookies[pair[0].Trim()] = pair[1];
                }
                Location = location;
                return html;
            }
        }

        public class Remote : MarshalByRefObject
        {
            public void Start(string dataDirectory)
            {
                Directory.CreateDirectory(dataDirectory);
                AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
                int status;
                string[] cookies;
                string location;
                Process("Default.aspx", null, string.Empty, out status, out cookies, out location);
            }

            public void Run(string typeName, string methodName)
            {
                try
                {
                    Type.GetType(typeName, true).GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
                }
                catch (TargetInvocationException ex)
                {
                    throw new Exception(ex.InnerException.ToString());
                }
            }

            /// <summary>A GET, or a POST of the body (form fields, or JSON when contentType says so).</summary>
            public string Process(string pathAndQuery, string form, string cookies, out int status, out string[] setCookies, out string location, string contentType = "application/x-www-form-urlencoded")
            {
                var parts = pathAndQuery.TrimStart('/').Split(new[] { '?' }, 2);
                var output = new StringWriter(new StringBuilder());
                var worker = new Request(parts[0], parts.Length > 1 ? parts[1] : string.Empty, output, form, cookies, contentType);
                HttpRuntime.ProcessRequest(worker);
                worker.Ended.WaitOne(TimeSpan.FromMinutes(2));
                status = worker.Status;
                setCookies = worker.SetCookies.ToArray();
                location = worker.Location;
                return output.ToString();
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }
        }

        private class Request : SimpleWorkerRequest
        {
            public readonly System.Threading.ManualResetEvent Ended = new System.Threading.ManualResetEvent(false);
            public readonly List<string> SetCookies = new List<string>();
            private readonly byte[] _form;
            private readonly string _cookies;
            private readonly string _contentType;
            private readonly string _page;
            private readonly string _pathInfo;

            public Request(string page, string query, TextWriter output, string form, string cookies, string contentType)
                : base(page, query, output)
            {
                // A service's operation follows its .svc file as path info.
                int service = page.IndexOf(".svc/", StringComparison.OrdinalIgnoreCase);
                _page = service < 0 ? page : page.Substring(0, service + 4);
                _pathInfo = service < 0 ? string.Empty : page.Substring(service + 4);
                _form = form == null ? null : Encoding.UTF8.GetBytes(form);
                _cookies = cookies;
                _contentType = contentType;
            }

            public override string GetUriPath()
            {
                return "/" + _page + _pathInfo;
            }

            public override string GetFilePath()
            {
                return "/" + _page;
            }

            public override string GetFilePathTranslated()
            {
                return Path.Combine(HttpRuntime.AppDomainAppPath, _page);
            }

            public override string GetPathInfo()
            {
                return _pathInfo;
            }

            public int Status { get; private set; }

            public string Location { get; private set; }

            public override string GetHttpVerbName()
            {
                return _form == null ? "GET" : "POST";
            }

            public override string GetKnownRequestHeader(int index)
            {
                switch (index)
                {
                    case HeaderCookie: return _cookies;
                    case HeaderContentType: return _form == null ? null : _contentType;
                    case HeaderContentLength: return _form == null ? null : _form.Length.ToString();
                    default: return base.GetKnownRequestHeader(index);
                }
            }

            public override byte[] GetPreloadedEntityBody()
            {
                return _form;
            }

            public override bool IsEntireEntityBodyIsPreloaded()
            {
                return true;
            }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                Status = statusCode;
                base.SendStatus(statusCode, statusDescription);
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderSetCookie) SetCookies.Add(value);
                if (index == HeaderLocation) Location = value;
                base.SendKnownResponseHeader(index, value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (string.Equals(name, "Set-Cookie", StringComparison.OrdinalIgnoreCase)) SetCookies.Add(value);
                base.SendUnknownResponseHeader(name, value);
            }

            public override void EndOfRequest()
            {
                base.EndOfRequest();
                Ended.Set();
            }
        }
    }
}
