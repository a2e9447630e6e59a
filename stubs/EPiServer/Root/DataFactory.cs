// Stand-in for the CMS host library (EPiServer): the page repository the store reads pages from.
using System;
using EPiServer.Core;
using EPiServer.Globalization;

namespace EPiServer
{
    /// <summary>Reads the page store (App_Data/Pages.xml and the catalog page provider); pages come in the request's content language.</summary>
    public class DataFactory
    {
        private static readonly DataFactory _instance = new DataFactory();

        public static DataFactory Instance
        {
            get { return _instance; }
        }

        /// <summary>The page, or null when no such page exists.</summary>
        public PageData GetPage(PageReference pageLink)
        {
            return PageStore.Current.GetPage(pageLink, ContentLanguage.PreferredCulture.Name);
        }

        /// <summary>The page in the selected language (the master language version when it has none), or null when no such page exists.</summary>
        public PageData GetPage(PageReference pageLink, LanguageSelector selector)
        {
            var language = selector == null || string.IsNullOrEmpty(selector.LanguageBranch)
                ? ContentLanguage.PreferredCulture.Name
                : selector.LanguageBranch;
            return PageStore.Current.GetPage(pageLink, language);
        }

        /// <summary>Direct children of a page, in tree order; empty for a missing page.</summary>
        public PageDataCollection GetChildren(PageReference pageLink)
        {
            return new PageDataCollection(PageStore.Current.GetChildren(pageLink, ContentLanguage.PreferredCulture.Name));
        }

        /// <summary>Ancestors of a page, nearest first, up to and including the root page.</summary>
        public PagePath GetParents(PageReference pageLink)
        {
            return PageStore.Current.GetParents(pageLink);
        }

        /// <summary>Every language version of a page, master language first; empty for a missing page.</summary>
        public PageDataCollection GetLanguageBranches(PageReference pageLink)
        {
            return new PageDataCollection(PageStore.Current.GetLanguageBranches(pageLink));
        }

        /// <summary>The registered page provider of that name, or null.</summary>
        public PageProviderBase GetPageProvider(string providerName)
        {
            var provider = PageStore.Current.CatalogProvider;
            return provider != null && string.Equals(provider.Name, providerName, StringComparison.OrdinalIgnoreCase) ? provider : null;
        }
    }
}
