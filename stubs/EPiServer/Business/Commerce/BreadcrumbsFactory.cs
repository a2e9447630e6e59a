// Stand-in for the commerce vendor library (EPiServer.Business.Commerce): CMS parents of the pages served by the catalog page provider.
using System.Linq;
using EPiServer.Core;

namespace EPiServer.Business.Commerce
{
    public static class BreadcrumbsFactory
    {
        /// <summary>True when the catalog page provider ("CatalogPageProvider") is registered.</summary>
        public static bool HavePageProvider()
        {
            return PageStore.Current.CatalogProvider != null;
        }

        /// <summary>True when the page comes from the catalog page provider.</summary>
        public static bool IsProductPage(PageData page)
        {
            var provider = PageStore.Current.CatalogProvider;
            return page != null && provider != null && provider.Serves(page.PageLink);
        }

        /// <summary>
        /// The CMS page acting as parent of a catalog page: the first page of the tree whose CatalogNode property
        /// is the code of a node holding the entry, in the catalog page's language; null for other pages or when
        /// no page lists those nodes.
        /// </summary>
        public static PageData GetParentPage(PageData page)
        {
            if (!IsProductPage(page))
            {
                return null;
            }
            var store = PageStore.Current;
            return store.CatalogProvider.NodesOf(page.PageLink.ID)
                .Select(node => store.FindPageByProperty("CatalogNode", node.ID, page.LanguageBranch))
                .FirstOrDefault(parent => parent != null);
        }

        /// <summary>A page standing for the first catalog node that holds the catalog page (a PageData), or null.</summary>
        public static object MimicParentCatalogNodePage(PageData page)
        {
            if (!IsProductPage(page))
            {
                return null;
            }
            var provider = PageStore.Current.CatalogProvider;
            var node = provider.NodesOf(page.PageLink.ID).FirstOrDefault();
            return node == null ? null : provider.NodePage(node, page.LanguageBranch);
        }
    }
}
