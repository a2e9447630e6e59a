// Stand-in for the CMS host library (EPiServer): the static URL helpers the store calls.
using System;
using System.Web;

namespace EPiServer
{
    public static class UriSupport
    {
        /// <summary>Site root: scheme, host and application path of the current request.</summary>
        public static Uri SiteUrl
        {
            get
            {
                var context = HttpContext.Current;
                if (context == null)
                {
                    throw new InvalidOperationException("The site URL is only known inside a request.");
                }
                var request = context.Request;
                var appPath = request.ApplicationPath ?? "/";
                if (!appPath.EndsWith("/", StringComparison.Ordinal))
                {
                    appPath += "/";
                }
                return new Uri(request.Url.GetLeftPart(UriPartial.Authority) + appPath);
            }
        }

        /// <summary>Turns an application-relative path ("~/...") into a site-relative one; other URLs are returned unchanged.</summary>
        public static string ResolveUrlBySettings(string url)
        {
            if (string.IsNullOrEmpty(url) || !url.StartsWith("~", StringComparison.Ordinal))
            {
                return url;
            }
            var appPath = HttpRuntime.AppDomainAppVirtualPath ?? "/";
            if (!appPath.EndsWith("/", StringComparison.Ordinal))
            {
                appPath += "/";
            }
            return appPath + url.Substring(1).TrimStart('/');
        }

        /// <summary>Absolute URL including scheme and host.</summary>
        public static string AbsoluteUrlBySettings(string url)
        {
            if (url != null && Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                return url;
            }
            var resolved = ResolveUrlBySettings(url ?? string.Empty);
            return new Uri(SiteUrl, resolved).AbsoluteUri;
        }

        /// <summary>Appends the language selector (epslanguage) to a URL.</summary>
        public static string AddLanguageSelection(string url, string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                return url;
            }
            var builder = new UrlBuilder(url ?? string.Empty);
            builder.QueryLanguage = language;
            return builder.ToString();
        }

        /// <summary>Joins a base URL and a relative path with exactly one slash between them.</summary>
        public static string Combine(string baseUrl, string relativeUrl)
        {
            if (string.IsNullOrEmpty(baseUrl))
            {
                return relativeUrl;
            }
            if (string.IsNullOrEmpty(relativeUrl))
            {
                return baseUrl;
            }
            return baseUrl.TrimEnd('/') + "/" + relativeUrl.TrimStart('/');
        }

        /// <summary>Sets query value name=value on the URL; the value comes URL-encoded and is not encoded again.</summary>
        public static string AddQueryString(string url, string name, string value)
        {
            var builder = new UrlBuilder(url ?? string.Empty);
            builder.QueryCollection[name] = HttpUtility.UrlDecode(value);
            return builder.ToString();
        }
    }
}
