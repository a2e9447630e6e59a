using System;
using System.IO;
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
            return _remote.Value.Process(pathAndQuery, out status);
        }

        public class Remote : MarshalByRefObject
        {
            public void Start(string dataDirectory)
            {
                Directory.CreateDirectory(dataDirectory);
                AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
                int status;
                Process("Default.aspx", out status);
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

            public string Process(string pathAndQuery, out int status)
            {
                var parts = pathAndQuery.TrimStart('/').Split(new[] { '?' }, 2);
                var output = new StringWriter(new StringBuilder());
                var worker = new Request(parts[0], parts.Length > 1 ? parts[1] : string.Empty, output);
                HttpRuntime.ProcessRequest(worker);
                worker.Ended.WaitOne(TimeSpan.FromMinutes(2));
                status = worker.Status;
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

            public Request(string page, string query, TextWriter output)
                : base(page, query, output)
            {
            }

            public int Status { get; private set; }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                Status = statusCode;
                base.SendStatus(statusCode, statusDescription);
            }

            public override void EndOfRequest()
            {
                base.EndOfRequest();
                Ended.Set();
            }
        }
    }
}
