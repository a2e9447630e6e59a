// Stand-in for the commerce vendor library (EPiServer.Business.Commerce): string helpers for display.
using System;
using System.Text.RegularExpressions;
using System.Web;

namespace EPiServer.Business.Commerce
{
    public static class StringExtensions
    {
        private static readonly Regex HtmlTag = new Regex("<[^>]*>", RegexOptions.Compiled);
        private static readonly Regex Whitespace = new Regex(@"\s+", RegexOptions.Compiled);

        public static string ToHtmlEncoded(this string value)
        {
            return HttpUtility.HtmlEncode(value);
        }

        /// <summary>Cuts the text to maxLength characters, adding "..." when cut and addEllipsis is set.</summary>
        public static string ToShorten(this string value, int maxLength, bool addEllipsis)
        {
            if (value == null || maxLength < 0 || value.Length <= maxLength)
            {
                return value;
            }
            return value.Substring(0, maxLength) + (addEllipsis ? "..." : string.Empty);
        }

        /// <summary>Plain text of an HTML fragment (tags removed, whitespace collapsed), cut to maxLength characters with "..." when cut.</summary>
        public static string StripPreviewText(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            var text = Whitespace.Replace(HtmlTag.Replace(value, " "), " ").Trim();
            return text.ToShorten(maxLength, true);
        }

        public static bool ContainsIgnoreCase(this string value, string part)
        {
            if (value == null || part == null)
            {
                return false;
            }
            return value.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
