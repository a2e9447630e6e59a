/*
 * Provides string helpers that read a flat JSON object of string pairs into a dictionary and
 * remove HTML tags, optionally keeping line breaks. The patterns are built once as static fields
 * and reused on each call.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mediachase.Commerce.Catalog.Objects;

namespace EPiServer.Business.WineStore.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Matches a quoted key, a colon and a quoted value, with no spaces allowed, followed by a
        /// comma and quote or a closing brace, so {"a":"1","b":""} yields a=1 and b empty.
        /// </summary>
        private static readonly Regex JsonKeyValueRegex = new Regex(@"""(?<key>.+?)"":""(?<value>.*?)""(?=(,"")|(}))", RegexOptions.Compiled);
        private static Regex regexAllHtmlTags = new Regex("<(.|\n)*?>", RegexOptions.Compiled);
        private static Regex regexBrTag = new Regex(@"<br\s*[\/]*?>", RegexOptions.IgnoreCase);

        /// <summary>
        /// Parses the json to dictionary.
        /// </summary>
        /// <param name="json">The json.</param>
        /// <returns></returns>
        public static Dictionary<string, string> ParseJsonToDictionary(this string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            var match = JsonKeyValueRegex.Match(json);
            var dic = new Dictionary<string, string>();

            while (match.Success)
            {
                string key = match.Groups["key"].Value;
                string value = match.Groups["value"].Value;
                // A key that appears twice makes Dictionary.Add throw ArgumentException.
                dic.Add(key, value);

                match = match.NextMatch();
            }
            return dic;
        }

        public static string StripHtmlTags(this string source)
        {
            return regexAllHtmlTags.Replace(source, string.Empty);
        }

        public static string StripHtmlTagsButSkipBRTag(this string source)
        {
            // Line breaks in forms such as <br>, <BR /> or <br/> are swapped for a placeholder
            // without angle brackets, so the tag stripper leaves them, and are then restored as
            // <br/>; "<p>a<BR >b</p>" becomes "a<br/>b".
            source = regexBrTag.Replace(source, "#@!$br!@#");
            source = source.StripHtmlTags();
            return source.Replace("#@!$br!@#", "<br/>");
        }
    }
}
