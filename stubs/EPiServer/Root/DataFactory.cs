// Stand-in for the CMS host library (EPiServer): the page repository the store reads pages from.
using System;
using EPiServer.Core;

namespace EPiServer
{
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
            throw new NotImplementedException();
        }

        /// <summary>The page in the selected language, or null when no such page exists.</summary>
        public PageData GetPage(PageReference pageLink, LanguageSelector selector)
        {
            throw new NotImplementedException();
        }

        /// <summary>Direct children of a page.</summary>
        public PageDataCollection GetChildren(PageReference pageLink)
        {
            throw new NotImplementedException();
        }

        /// <summary>Ancestors of a page.</summary>
        public PagePath GetParents(PageReference pageLink)
        {
            throw new NotImplementedException();
        }

        /// <summary>Every language version of a page.</summary>
        public PageDataCollection GetLanguageBranches(PageReference pageLink)
        {
            throw new NotImplementedException();
        }

        /// <summary>The registered page provider of that name, or null.</summary>
        public PageProviderBase GetPageProvider(string providerName)
        {
            throw new NotImplementedException();
        }
    }
}
