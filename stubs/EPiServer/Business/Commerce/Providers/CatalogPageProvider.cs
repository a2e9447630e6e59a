// Stand-in for the commerce vendor library (EPiServer.Business.Commerce.Providers): the page provider serving catalog entries as CMS pages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EPiServer.Core;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;

namespace EPiServer.Business.Commerce.Providers
{
    /// <summary>
    /// Serves each catalog entry as page "CatalogEntryId__Name" below the entry point, with the entry template
    /// and the entry code in the URL query ("ec").
    /// </summary>
    internal sealed class CatalogPageProvider : PageProviderBase
    {
        private readonly PageTypeRecord _entryPageType;
        private readonly PageTypeRecord _nodePageType;

        public CatalogPageProvider(string name, PageReference entryPoint, PageTypeRecord entryPageType, PageTypeRecord nodePageType)
        {
            Name = name;
            EntryPoint = entryPoint;
            _entryPageType = entryPageType;
            _nodePageType = nodePageType;
        }

        public string Name { get; private set; }

        public bool Serves(PageReference pageLink)
        {
            return !PageReference.IsNullOrEmpty(pageLink) && string.Equals(pageLink.RemoteSite, Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The page of the catalog entry in the language, or null when there is no such entry.</summary>
        public PageData GetPage(int catalogEntryId, string language)
        {
            var entry = CatalogContext.Current.GetCatalogEntry(catalogEntryId, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.CatalogEntryInfo));
            if (entry == null)
            {
                return null;
            }
            var store = PageStore.Current;
            var pageLink = new PageReference(catalogEntryId, Name);
            return PageStore.NewPage(
                pageLink,
                EntryPoint,
                entry.Name,
                store.LinkUrl(_entryPageType, pageLink.ToString(), "ec=" + Uri.EscapeDataString(entry.ID ?? string.Empty), language),
                PageStore.GuidOf(Name + ":" + catalogEntryId.ToString(CultureInfo.InvariantCulture)),
                _entryPageType,
                language,
                true,
                entry.IsActive,
                store.DefaultChanged,
                store.DefaultChangedBy);
        }

        /// <summary>The catalog nodes holding the entry (none when the entry does not exist).</summary>
        public IList<CatalogNode> NodesOf(int catalogEntryId)
        {
            var entry = CatalogContext.Current.GetCatalogEntry(catalogEntryId, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Nodes));
            if (entry == null || entry.Nodes == null || entry.Nodes.CatalogNode == null)
            {
                return new List<CatalogNode>();
            }
            return entry.Nodes.CatalogNode.Where(n => n != null).ToList();
        }

        /// <summary>
        /// A page standing for a catalog node that has no listing page of its own: no page link, the node name,
        /// the node code as property CatalogNode, and the listing template with the node code in the query ("nc").
        /// </summary>
        public PageData NodePage(CatalogNode node, string language)
        {
            var store = PageStore.Current;
            var url = store.LinkUrl(_nodePageType, null, "nc=" + Uri.EscapeDataString(node.ID ?? string.Empty), language);
            var page = PageStore.NewPage(
                PageReference.EmptyReference,
                EntryPoint,
                node.Name,
                url,
                PageStore.GuidOf(Name + ":node:" + node.CatalogNodeId.ToString(CultureInfo.InvariantCulture)),
                _nodePageType,
                language,
                true,
                true,
                store.DefaultChanged,
                store.DefaultChangedBy);
            page.Property.Add(new PropertyData("CatalogNode", typeof(string), node.ID));
            return page;
        }
    }
}
