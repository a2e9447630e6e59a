// Stand-in for the CMS host library (EPiServer): the host application class holding the friendly-URL provider.
using System.Web;
using EPiServer.Web;

namespace EPiServer
{
    public class Global : HttpApplication
    {
        private static readonly UrlRewriteProvider _urlRewriteProvider = new UrlRewriteProvider();

        public static UrlRewriteProvider UrlRewriteProvider
        {
            get { return _urlRewriteProvider; }
        }
    }
}
