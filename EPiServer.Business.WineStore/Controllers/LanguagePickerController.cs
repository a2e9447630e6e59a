/*
 * Supports a language picker for a page. It lists the page's distinct language codes, turns a code
 * into a culture display name, and builds an absolute link to the page in a chosen language. URL
 * resolution, external URL conversion and language-branch lookup are injected delegates. The
 * parameterless constructor binds them to UriSupport, the global URL rewrite provider and
 * DataFactory.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using EPiServer.Core;
using EPiServer.Web;

namespace EPiServer.Business.WineStore.Controllers
{
    public class LanguagePickerController
    {
        private Func<string, string> _absoluteUrlBySettings;
        private Func<UrlBuilder, object, Encoding, bool> _convertToExternal;
        private Func<PageReference, PageDataCollection> _getLanguageBranches;

        public LanguagePickerController()
            : this(UriSupport.AbsoluteUrlBySettings, Global.UrlRewriteProvider.ConvertToExternal, DataFactory.Instance.GetLanguageBranches)
        {
        }

        public LanguagePickerController(
            Func<string, string> absoluteUrlBySettings, 
            Func<UrlBuilder, object, Encoding, bool> convertToExternal, 
            Func<PageReference, PageDataCollection> getLanguageBranches)
        {
            _absoluteUrlBySettings = absoluteUrlBySettings;
            _convertToExternal = convertToExternal;
            _getLanguageBranches = getLanguageBranches;
        }

        /// <summary>
        /// Returns an empty string for a null or empty code. A code the runtime does not recognise
        /// makes the CultureInfo constructor throw.
        /// </summary>
        public static string GetDisplayName(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode))
            {
                return string.Empty;
            }

            return new CultureInfo(languageCode).DisplayName;
        }

        /// <summary>
        /// Returns an empty list for a null or empty reference. Otherwise it returns the branches'
        /// LanguageIDs with duplicates removed ignoring case, so "en" and "EN" appear once.
        /// </summary>
        public IEnumerable<string> GetAllLanguageCodes(PageReference pageReference)
        {
            if (PageReference.IsNullOrEmpty(pageReference))
            {
                return new List<string>();
            }

            var languageBranches = _getLanguageBranches(pageReference);
            return languageBranches.Select(p => p.LanguageID).Distinct(StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// All three string and reference arguments are required. The link is made absolute, the
        /// given query is merged in and the language is set. The builder is then converted to its
        /// external form with UTF-8, and its absolute URI is returned whatever the conversion
        /// delegate reports.
        /// </summary>
        public string GetAbsoluteLink(PageReference pageReference, NameValueCollection queryString, string languageCode, string link)
        {
            if (PageReference.IsNullOrEmpty(pageReference))
            {
                throw new ArgumentNullException("pageReference");
            }

            if (string.IsNullOrEmpty(languageCode))
            {
                throw new ArgumentNullException("languageCode");
            }

            if (string.IsNullOrEmpty(link))
            {
                throw new ArgumentNullException("link");
            }

            // The Uri constructor throws if the resolved link is not an absolute URL.
            Uri uri = new Uri(_absoluteUrlBySettings(link));
            UrlBuilder builder = new UrlBuilder(uri);

            if (queryString != null)
            {
                builder.MergeQueryCollection(queryString);
            }

            // Set after the merge, so languageCode is the language applied last.
            builder.QueryLanguage = languageCode;
            _convertToExternal(builder, pageReference, System.Text.Encoding.UTF8);
            return builder.Uri.AbsoluteUri;
        }
    }
}
