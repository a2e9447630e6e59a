// Stand-in for the CMS host library (EPiServer.Globalization): the current content language.
using System.Globalization;
using EPiServer.Core;

namespace EPiServer.Globalization
{
    public static class ContentLanguage
    {
        /// <summary>
        /// Language of the content being shown in this request: the query value "epslanguage" when it names an
        /// enabled language, else the site's master language.
        /// </summary>
        public static CultureInfo PreferredCulture
        {
            get
            {
                var store = PageStore.Current;
                return CultureInfo.GetCultureInfo(store.ResolveLanguage(PageStore.RequestLanguage()));
            }
        }
    }
}
