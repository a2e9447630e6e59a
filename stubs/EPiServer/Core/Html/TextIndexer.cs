// Stand-in for the CMS host library (EPiServer.Core.Html): plain-text preview of HTML.
using System.Text.RegularExpressions;
using System.Web;

namespace EPiServer.Core.Html
{
    public static class TextIndexer
    {
        /// <summary>Removes tags, decodes entities, collapses white space and cuts the text to at most maxLength characters.</summary>
        public static string StripHtml(string html, int maxLength)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }
            var text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1\s*>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, "<[^>]*>", " ");
            text = HttpUtility.HtmlDecode(text);
            text = Regex.Replace(text, @"\s+", " ").Trim();
            if (maxLength > 0 && text.Length > maxLength)
            {
                text = text.Substring(0, maxLength);
            }
            return text;
        }
    }
}
