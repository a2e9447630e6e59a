using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;

namespace EPiServer.Business.WineStore.Tests
{
    /// <summary>
    /// A current HttpContext with a session and request cookies, as a service call over HTTP has; used inside
    /// the site's application domain (SiteHost.Run).
    /// </summary>
    public sealed class RequestContext : IDisposable
    {
        public RequestContext(string url = "http://localhost/")
        {
            var uri = new Uri(url);
            var context = new HttpContext(new SimpleWorkerRequest(uri.AbsolutePath.TrimStart('/'), uri.Query.TrimStart('?'), new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(
                Guid.NewGuid().ToString("N"), new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
                20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
        }

        /// <summary>The web root of the repository: site/ beside tests/.</summary>
        public static string SiteRoot
        {
            get { return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../site")) + Path.DirectorySeparatorChar; }
        }

        public HttpContext Context
        {
            get { return HttpContext.Current; }
        }

        public void SetCookie(string name, string value)
        {
            Context.Request.Cookies.Set(new HttpCookie(name, value));
        }

        /// <summary>Signs the member in for this request, as forms authentication does.</summary>
        public void SignIn(string userName)
        {
            Context.User = new System.Security.Principal.GenericPrincipal(
                new System.Web.Security.FormsIdentity(new System.Web.Security.FormsAuthenticationTicket(userName, false, 30)),
                System.Web.Security.Roles.GetRolesForUser(userName));
        }

        public void Dispose()
        {
            HttpContext.Current = null;
        }
    }
}
