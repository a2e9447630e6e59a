// Stand-in for the CMS host library (EPiServer.Core): translations, page providers and the property range exception.
using System;

namespace EPiServer.Core
{
    public class LanguageManager
    {
        private static readonly LanguageManager _instance = new LanguageManager();

        public static LanguageManager Instance
        {
            get { return _instance; }
        }

        /// <summary>Text for a key such as "/WineStore/...", in the current language.</summary>
        public string Translate(string key)
        {
            throw new NotImplementedException();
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
