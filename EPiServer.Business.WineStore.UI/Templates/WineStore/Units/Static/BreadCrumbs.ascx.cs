/*
 * Builds the breadcrumb trail for the current page by walking up one parent at a time. It keeps
 * each page that is neither in the ignored list nor a container, then reverses the list so it runs
 * from the top ancestor down to the current page, and binds it to EpiBreadCrumps. The ignored list
 * is rebuilt on each load before the walk. GetElements renders one entry as plain text for the
 * current page or as a link for any other.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EPiServer.Business.Commerce;
using EPiServer.Core;
using EPiServer.Web.WebControls;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class BreadCrumbs : ControlBase
    {
        #region Constants
        /// <summary>
        /// {0} is the URL and {1} fills both the title and the link text; GetElements HTML-encodes
        /// both values before they go in.
        /// </summary>
        private const string LinkFormat = "<a href=\"{0}\" title='{1}'>{1}</a>";
        #endregion

        #region Fields
        private List<PageReference> _ignoredPages;
        #endregion

        #region Private Methods

        /// <summary>
        /// A page with no template that is also hidden on the site only groups others, so it is
        /// left out of the trail while the walk still passes through it.
        /// </summary>
        private bool IsContainerPage(PageData page)
        {
            return !page.HasTemplate && !page.IsVisibleOnSite;
        }

        private bool IsVisible(PageReference pageLink)
        {
            // An empty reference counts as visible; a match needs both the same ID and the same
            // RemoteSite, so equal IDs from different providers are told apart.
            return PageReference.IsNullOrEmpty(pageLink) || !_ignoredPages.Any(p => (pageLink.ID == p.ID) && string.Equals(pageLink.RemoteSite, p.RemoteSite));
        }

        /// <summary>
        /// Determines if the specified PageData is the current page.
        /// </summary>
        protected bool IsCurrentPage(PageData page)
        {
            // Compares the ID and the page type, not the full reference.
            return CurrentPage.PageLink.ID == page.PageLink.ID && CurrentPage.PageTypeID == page.PageTypeID;
        }

        /// <summary>
        /// Gets the elements.
        /// </summary>
        protected string GetElements(PageData page)
        {
            string element;
            if (IsCurrentPage(page))
            {
                element = page.PageName.ToShorten(50, true).ToHtmlEncoded();
            }
            else
            {
                //Using encode to avoid script generate into link page
                element = string.Format(LinkFormat, page.LinkURL.ToHtmlEncoded(), page.PageName.ToShorten(50, true).ToHtmlEncoded());
            }
            return element;
        }

        /// <summary>
        /// Gets the parent page data.
        /// </summary>
        /// <param name="pageData">The page data.</param>
        /// <returns></returns>
        private PageData GetParentPageData(PageData pageData)
        {
            // Reaching a page whose parent is the root stops the walk, so that page is the last
            // one added.
            if (pageData == null || pageData.ParentLink == PageReference.RootPage)
            {
                return null;
            }

            // Local, non-product pages take their stored parent; remote or product pages get
            // theirs from BreadcrumbsFactory, falling back to a mimicked catalog node page.
            if (!PageReference.IsNullOrEmpty(pageData.PageLink) && !pageData.PageLink.IsRemote() && !BreadcrumbsFactory.IsProductPage(pageData))
            {
                var page = GetPage(pageData.ParentLink);
                // A parent hidden from menus ends the trail here, even if pages above it are
                // visible.
                if (page != null && page.VisibleInMenu)
                {
                    return page;
                }
                return null;
            }

            var parentPageData = BreadcrumbsFactory.GetParentPage(pageData);
            if(parentPageData == null)
            {
                parentPageData = BreadcrumbsFactory.MimicParentCatalogNodePage(pageData) as PageData;
            }

            if (parentPageData != null && parentPageData.VisibleInMenu)
            {
                return parentPageData;
            }
            return null;
        }

        private List<PageReference> GetIgnoredPages()
        {
            var ignoredPages = new List<PageReference>();
            ignoredPages.Add(PageReference.RootPage);
            ignoredPages.Add(PageReference.WasteBasket);

            // Besides the root and the waste basket, the catalog provider's entry point and its
            // direct children are kept out of the trail when that provider exists.
            if (BreadcrumbsFactory.HavePageProvider())
            {
                var catalogPageProvider = EPiServer.DataFactory.Instance.GetPageProvider("CatalogPageProvider");

                if (catalogPageProvider != null)
                {
                    ignoredPages.Add(catalogPageProvider.EntryPoint);
                    DataFactory.Instance.GetChildren(catalogPageProvider.EntryPoint).ToList().ForEach(p => ignoredPages.Add(p.PageLink));
                }
            }

            return ignoredPages;
        }

        private void GenerateBreadCrumbs()
        {
            var page = CurrentPage;
            if (page == null) return;

            var pages = new List<PageData>();

            while (page != null)
            {
                if (IsVisible(page.PageLink) && !IsContainerPage(page))
                {
                    pages.Add(page);
                }

                page = GetParentPageData(page);
            }

            // Pages were collected current-first; for current page C under B under A, the list [C,
            // B, A] becomes [A, B, C].
            pages.Reverse();

            EpiBreadCrumps.DataSource = pages;
            EpiBreadCrumps.DataBind();
        }

        #endregion

        #region Life cycle

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // _ignoredPages must be filled before GenerateBreadCrumbs, because IsVisible reads it.
            _ignoredPages = GetIgnoredPages();
            GenerateBreadCrumbs();
        }

        #endregion
    }
}
