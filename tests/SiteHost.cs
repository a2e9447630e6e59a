/*
 * Drives the site's pages and services from tests without a web server. SiteHost starts the site
 * once in its own ASP.NET application domain, warms it up with a first request, and runs static
 * test bodies there by type and method name. Remote.Process turns a path, body and cookie string
 * into a Request, which ASP.NET handles; it then waits for the end of the request and returns the
 * captured status, cookies, redirect and page text. Visitor sits on top, carrying cookies from
 * response to response and rebuilding forms from the last page's HTML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;

namespace EPiServer.Business.WineStore.Tests
{
    /// <summary>A visitor of the site's pages: keeps the cookies the site sets, posts forms back. A signed-in one is made
    /// inside the site's domain (its forms ticket is the site's).</summary>
    internal sealed class Visitor
    {
        /// <summary>
        /// Picked when the visitor is made: the local runtime inside the site's domain, the
        /// remoting proxy outside it.
        /// </summary>
        private readonly SiteHost.Remote _site = SiteHost.Host;
        public readonly Dictionary<string, string> Cookies = new Dictionary<string, string>();
        public int Status;
        public string Location;
        public string Html = string.Empty;

        public Visitor(string userName = null)
        {
            // Encrypt uses the current application's forms settings, so a signed-in visitor has to
            // be made inside a Run body to carry a ticket the site accepts; the ticket is not
            // persistent and lasts 30 minutes.
            if (userName != null) Cookies[FormsAuthentication.FormsCookieName] = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(userName, false, 30));
        }

        public bool SignedIn
        {
            get { return Cookies.ContainsKey(FormsAuthentication.FormsCookieName); }
        }

        public string Get(string path)
        {
            return Send(path, null);
        }

        /// <summary>Gets the page, then posts its form back (see PostBack).</summary>
        public string Post(string path, params string[] fields)
        {
            // The GET fills Html, which PostBack reads its form from.
            Get(path);
            return PostBack(path, fields);
        }

        /// <summary>Posts the last page's form back: its hidden and text fields, changed by these name/value pairs (null: left out).</summary>
        public string PostBack(string path, params string[] fields)
        {
            var form = new Dictionary<string, string>();
            // Only double-quoted hidden and text inputs are read; buttons, checkboxes, selects and
            // textareas are not sent unless passed in fields.
            foreach (Match input in Regex.Matches(Html, "<input[^>]*type=\"(hidden|text)\"[^>]*>"))
            {
                var name = Regex.Match(input.Value, "name=\"([^\"]*)\"");
                var value = Regex.Match(input.Value, "value=\"([^\"]*)\"");
                if (name.Success) form[HttpUtility.HtmlDecode(name.Groups[1].Value)] = value.Success ? HttpUtility.HtmlDecode(value.Groups[1].Value) : string.Empty;
            }
            // Fields must come in name/value pairs, so ("qty", "3", "note", null) sets qty to 3
            // and drops note.
            for (int i = 0; i < fields.Length; i += 2)
            {
                if (fields[i + 1] == null) form.Remove(fields[i]);
                else form[fields[i]] = fields[i + 1];
            }
            return Send(path, string.Join("&", form.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value))));
        }

        /// <summary>Posts a JSON body to a service operation over HTTP, as the site's scripts do.</summary>
        public string Call(string path, string json)
        {
            return Send(path, json, "application/json");
        }

        private string Send(string path, string body, string contentType = "application/x-www-form-urlencoded")
        {
            string[] setCookies;
            // Cookies go out as one header, e.g. "a=1; b=2"; Status and Location are overwritten
            // on every request.
            Html = _site.Process(path, body, string.Join("; ", Cookies.Select(c => c.Key + "=" + c.Value)), out Status, out setCookies, out Location, contentType);
            // "cart=42; path=/" becomes ["cart", "42"]: attributes after the first ';' are dropped
            // and only the first '=' splits; a header with no '=' is skipped.
            foreach (var pair in setCookies.Select(c => c.Split(';')[0].Split(new[] { '=' }, 2)).Where(p => p.Length == 2))
            {
                // An empty value is taken as the site clearing that cookie.
                if (pair[1].Length == 0) Cookies.Remove(pair[0].Trim());
                else Cookies[pair[0].Trim()] = pair[1];
            }
            return Html;
        }
    }

    /// <summary>
    /// The site/ web application hosted in-process by ASP.NET (its own application domain, its web.config and
    /// bin), as the web server hosts it. Test bodies run inside it; the first request starts the host.
    /// </summary>
    public static class SiteHost
    {
        private static readonly Lazy<Remote> _remote = new Lazy<Remote>(() =>
        {
            // The site root becomes the application's physical folder, mapped to the virtual root
            // "/".
            var remote = (Remote)ApplicationHost.CreateApplicationHost(typeof(Remote), "/", RequestContext.SiteRoot);
            // A fresh temporary folder per host, so stored data never carries over between test
            // runs.
            remote.Start(Path.Combine(Path.GetTempPath(), "winestore-tests-" + Guid.NewGuid().ToString("N")));
            return remote;
        });

        /// <summary>Runs a static test body inside the site's application domain.</summary>
        public static void Run(Action body)
        {
            // Only the method's type and name cross the domain boundary; the method is looked up
            // again and invoked there.
            _remote.Value.Run(body.Method.DeclaringType.AssemblyQualifiedName, body.Method.Name);
        }

        /// <summary>The site's ASP.NET: asked directly inside the site's domain (a Run body; Start set DataDirectory there).</summary>
        internal static Remote Host
        {
            // Start sets DataDirectory only in the site's domain, so its presence says the caller
            // is already inside and can call the runtime directly.
            get { return AppDomain.CurrentDomain.GetData("DataDirectory") != null ? new Remote() : _remote.Value; }
        }

        public class Remote : MarshalByRefObject
        {
            public void Start(string dataDirectory)
            {
                Directory.CreateDirectory(dataDirectory);
                // Also used by SiteHost.Host to tell which domain it is running in.
                AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
                int status;
                string[] cookies;
                string location;
                // A first request to Default.aspx starts the application before any test asks for
                // a page.
                Process("Default.aspx", null, string.Empty, out status, out cookies, out location);
            }

            public void Run(string typeName, string methodName)
            {
                try
                {
                    // Invoked with no target and no arguments, so the body must be a parameterless
                    // static method.
                    Type.GetType(typeName, true).GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
                }
                catch (TargetInvocationException ex)
                {
                    // Surfaces the test body's own exception text and stack trace instead of
                    // reflection's wrapper.
                    throw new Exception(ex.InnerException.ToString());
                }
            }

            /// <summary>A GET, or a POST of the body (form fields, or JSON when contentType says so).</summary>
            public string Process(string pathAndQuery, string form, string cookies, out int status, out string[] setCookies, out string location, string contentType = "application/x-www-form-urlencoded")
            {
                // "/Cart.aspx?id=3" gives the page "Cart.aspx" and the query "id=3"; only the
                // first '?' splits.
                var parts = pathAndQuery.TrimStart('/').Split(new[] { '?' }, 2);
                var output = new StringWriter(new StringBuilder());
                var worker = new Request(parts[0], parts.Length > 1 ? parts[1] : string.Empty, output, form, cookies, contentType);
                HttpRuntime.ProcessRequest(worker);
                // Processing may finish on another thread, so this blocks until EndOfRequest;
                // after two minutes it reads whatever has been captured so far.
                worker.Ended.WaitOne(TimeSpan.FromMinutes(2));
                status = worker.Status;
                setCookies = worker.SetCookies.ToArray();
                location = worker.Location;
                return output.ToString();
            }

            public override object InitializeLifetimeService()
            {
                // A null lease keeps the remoting proxy alive for the whole run instead of
                // expiring between tests.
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
                // "Services/Cart.svc/Add" gives the page "Services/Cart.svc" and the path info
                // "/Add"; other paths have no path info.
                _page = service < 0 ? page : page.Substring(0, service + 4);
                _pathInfo = service < 0 ? string.Empty : page.Substring(service + 4);
                // A null body means GET; an empty string still makes a POST with length 0.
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

            /// <summary>
            /// Maps the page, without path info, onto the site's folder on disk.
            /// </summary>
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
                    // Content type and length are sent only with a body, matching the verb chosen
                    // above.
                    case HeaderContentType: return _form == null ? null : _contentType;
                    case HeaderContentLength: return _form == null ? null : _form.Length.ToString();
                    default: return base.GetKnownRequestHeader(index);
                }
            }

            public override byte[] GetPreloadedEntityBody()
            {
                return _form;
            }

            /// <summary>
            /// The whole body is handed over at once, so ASP.NET never needs to read more of it.
            /// </summary>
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
                // Set-Cookie can come through either header callback, so both add to the same
                // list.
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
                // Signalled after the base call, so Process only reads results once every header
                // has been recorded.
                Ended.Set();
            }
        }
    }
}
