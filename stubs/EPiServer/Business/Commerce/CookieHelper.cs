// Stand-in for the commerce vendor library (EPiServer.Business.Commerce): read and write cookies of the current request.
using System;
using System.Text;
using System.Web;

namespace EPiServer.Business.Commerce
{
    /// <summary>
    /// Values written with encode = true are stored Base64url-encoded and must be read with encode = true.
    /// Without a current HttpContext, Get returns null and Set/Remove do nothing.
    /// </summary>
    public static class CookieHelper
    {
        public static string Get(string key)
        {
            return Get(key, false);
        }

        public static string Get(string key, bool encode)
        {
            var context = HttpContext.Current;
            if (context == null || string.IsNullOrEmpty(key))
            {
                return null;
            }
            var cookie = context.Request.Cookies[key];
            if (cookie == null || cookie.Value == null)
            {
                return null;
            }
            if (!encode)
            {
                return cookie.Value;
            }
            var bytes = HttpServerUtility.UrlTokenDecode(cookie.Value);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public static void Set(string key, string value)
        {
            Set(key, value, false);
        }

        public static void Set(string key, string value, bool encode)
        {
            var context = HttpContext.Current;
            if (context == null || string.IsNullOrEmpty(key))
            {
                return;
            }
            var stored = encode && value != null ? HttpServerUtility.UrlTokenEncode(Encoding.UTF8.GetBytes(value)) : value;
            var cookie = new HttpCookie(key, stored);
            context.Response.Cookies.Set(cookie);
            context.Request.Cookies.Set(new HttpCookie(key, stored));
        }

        public static void Remove(string key)
        {
            var context = HttpContext.Current;
            if (context == null || string.IsNullOrEmpty(key))
            {
                return;
            }
            context.Response.Cookies.Set(new HttpCookie(key, string.Empty) { Expires = DateTime.Now.AddDays(-1) });
            context.Request.Cookies.Remove(key);
        }
    }
}
