// Stand-in for the commerce vendor library: ToJavaScriptEncoded sits in namespace EPiServer.Business because callers
// reach it both with only EPiServer.Business.Commerce and with only EPiServer.Business.Commerce.Extensions imported.
using System.Web;

namespace EPiServer.Business
{
    public static class JavaScriptStringExtensions
    {
        /// <summary>The text escaped for use inside a JavaScript string literal (without the quotes); empty for null.</summary>
        public static string ToJavaScriptEncoded(this string value)
        {
            return HttpUtility.JavaScriptStringEncode(value);
        }
    }
}
