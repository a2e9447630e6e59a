// Stand-in for the CMS host library (EPiServer.Core): translations, page providers and the property range exception.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Xml;

namespace EPiServer.Core
{
    public class LanguageManager
    {
        private static readonly LanguageManager _instance = new LanguageManager();

        public static LanguageManager Instance
        {
            get { return _instance; }
        }

        private XmlElement[] _languages;

        /// <summary>
        /// Text for a key such as "/WineStore/...", in the current UI language (else the first language of the
        /// lang/*.xml files); a missing key gives a "[Missing text ...]" marker.
        /// </summary>
        public string Translate(string key)
        {
            if (_languages == null)
            {
                var languages = new List<XmlElement>();
                var folder = Path.Combine(HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory, "lang");
                foreach (var file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml") : new string[0])
                {
                    var document = new XmlDocument();
                    document.Load(file);
                    languages.AddRange(document.SelectNodes("/languages/language").Cast<XmlElement>());
                }
                _languages = languages.ToArray();
            }

            var culture = Thread.CurrentThread.CurrentUICulture;
            var path = key.Trim('/');
            var texts = _languages
                .OrderBy(l => string.Equals(l.GetAttribute("id"), culture.Name, StringComparison.OrdinalIgnoreCase) ? 0
                    : string.Equals(l.GetAttribute("id"), culture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase) ? 1 : 2)
                .Select(l => l.SelectSingleNode(path))
                .Where(n => n != null);
            var text = texts.FirstOrDefault();
            return text != null ? text.InnerText : string.Format(CultureInfo.InvariantCulture, "[Missing text '{0}']", key);
        }
    }

    /// <summary>A source of pages other than the local page tree.</summary>
    public class PageProviderBase
    {
        /// <summary>The local page under which the provider's pages appear.</summary>
        public PageReference EntryPoint { get; protected set; }
    }

    [Serializable]
    public class OutOfRangePropertyValueException : Exception
    {
        public OutOfRangePropertyValueException(string propertyName, string lowerBound, string upperBound)
            : base(string.Format("The value of property '{0}' must be between {1} and {2}.", propertyName, lowerBound, upperBound))
        {
        }
    }
}
