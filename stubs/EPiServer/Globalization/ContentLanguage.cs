// Stand-in for the CMS host library (EPiServer.Globalization): the current content language.
using System;
using System.Globalization;

namespace EPiServer.Globalization
{
    public static class ContentLanguage
    {
        /// <summary>Language of the content being shown in this request.</summary>
        public static CultureInfo PreferredCulture
        {
            get { throw new NotImplementedException(); }
        }
    }
}
