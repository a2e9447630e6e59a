// Stand-in for the commerce vendor library (EPiServer.Business.Commerce): CMS parents of the pages served by the catalog page provider.
using System;
using EPiServer.Core;

namespace EPiServer.Business.Commerce
{
    public static class BreadcrumbsFactory
    {
        /// <summary>True when the catalog page provider ("CatalogPageProvider") is registered.</summary>
        public static bool HavePageProvider()
        {
            throw new NotImplementedException();
        }

        /// <summary>True when the page comes from the catalog page provider.</summary>
        public static bool IsProductPage(PageData page)
        {
            throw new NotImplementedException();
        }

        /// <summary>The CMS page acting as parent of a catalog page, or null.</summary>
        public static PageData GetParentPage(PageData page)
        {
            throw new NotImplementedException();
        }

        /// <summary>A page standing for the catalog node that holds the catalog page (a PageData), or null.</summary>
        public static object MimicParentCatalogNodePage(PageData page)
        {
            throw new NotImplementedException();
        }
    }
}
