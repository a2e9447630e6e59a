// Stand-in for the CMS host library (EPiServer.Core): page lists (PageDataCollection) and ancestor paths (PagePath).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EPiServer.Core
{
    [Serializable]
    public class PageDataCollection : Collection<PageData>
    {
        public PageDataCollection(IEnumerable<PageData> pages)
        {
            if (pages == null)
            {
                throw new ArgumentNullException("pages");
            }
            foreach (var page in pages)
            {
                Add(page);
            }
        }

        /// <summary>Appends all pages of the other collection.</summary>
        public void Add(PageDataCollection pages)
        {
            if (pages == null)
            {
                throw new ArgumentNullException("pages");
            }
            foreach (var page in new List<PageData>(pages))
            {
                Add(page);
            }
        }
    }

    /// <summary>Ordered references of a page's ancestors.</summary>
    [Serializable]
    public class PagePath : Collection<PageReference>
    {
    }
}
