/*
 * Code-behind for the bundle detail template. On load it checks the catalog entry. When the entry
 * is missing or inactive, it hides the bundle, tab, recently-viewed, region, breadcrumb and filter
 * controls and shows a translated unavailable message. Otherwise it gives the faceted filter the
 * node code, runs the base load, and keeps the region module only for region nodes. Both paths end
 * with DataBind. That call evaluates the binding expressions, which can read the add-to-basket
 * text, cart service URL, parent-page link and node code the properties supply.
 */
using System;
using System.Web.UI.WebControls;
using EPiServer;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static;
using EPiServer.Core;
using Mediachase.Commerce.Catalog.Objects;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.DisplayTemplates
{
    public class BundleDetailTemplate : BaseCatalogTemplate
    {
        protected FacetedBrowsing ProductSearchFilter;
        protected Newsletter Newsletter;
        protected BreadCrumbs BreadCrumbs;
        protected Label UnavaibleMessage;
        protected ProductBundleDisplayModule DisplayModule;
        protected WineDetailTab WineDetailTab;
        protected RecentlyViewedModule recentView;
        protected RegionModule RegionModule;
        protected WineDetailAdvertises WineDetailAdvertises;

        #region Translation resources

        /// <summary>
        /// Uses the /WineStore/Home/AddToBasket resource key, whereas WineDetailTemplate reads
        /// /WineStore/Home/AddToCart.
        /// </summary>
        protected string AddToBasketText
        {
            get
            {
                return LanguageManager.Instance.Translate("/WineStore/Home/AddToBasket");
            }
        }

        #endregion

        protected string CartServiceUrl
        {
            get
            {
                // Resolved against site settings on each read; nothing is cached.
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/CartService.svc/");
            }
        }

        /// <summary>
        /// Returns an empty string when the hosting page is not an EPiServer PageBase. When no
        /// parent page is found, the builder starts from an empty link. When friendly URLs are
        /// enabled, the internal link is converted to its external form with UTF-8 before being
        /// returned.
        /// </summary>
        protected string ProductPageLink
        {
            get
            {
                var currentPage = this.Page as EPiServer.PageBase;
                if (currentPage == null)
                {
                    return string.Empty;
                }

                string href = BreadcrumbsFactory.GetParentPage(currentPage.CurrentPage) != null ? BreadcrumbsFactory.GetParentPage(currentPage.CurrentPage).LinkURL : string.Empty;
                var builder = new EPiServer.UrlBuilder(href);

                if (EPiServer.Web.UrlRewriteProvider.IsFurlEnabled)
                {
                    EPiServer.Global.UrlRewriteProvider.ConvertToExternal(builder, null, System.Text.Encoding.UTF8);
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// Reads Node.ID directly, so it needs Node to be non-null.
        /// </summary>
        protected string CatalogNodeCode
        {
            get
            {
                return Node.ID;
            }
        }

        protected override void OnLoad(EventArgs e)
        {            
            var catalogNode = this.Node;
            // Set before the entry check, so the module carries the flag even on the path that
            // hides it.
            RegionModule.IsRegion = IsRegion;
            // On this path base.OnLoad is never called, so the base template's load logic is
            // skipped. Newsletter and WineDetailAdvertises are left visible.
            if (Entry == null || !Entry.IsActive)
            {
                DisplayModule.Visible = false;
                WineDetailTab.Visible = false;
                recentView.Visible = false;
                RegionModule.Visible = false;
                BreadCrumbs.Visible = false;
                ProductSearchFilter.Visible = false;
                UnavaibleMessage.Visible = true;
                UnavaibleMessage.Text = LanguageManager.Instance.Translate("/WineStore/WineDetail/UnavailableMessage");
            }

            else
            {
                // The filter gets its node code before base.OnLoad runs.
                ProductSearchFilter.CatalogNodeCode = CatalogNodeCode;
                base.OnLoad(e);

                if (this.IsRegion)
                {                   

                    // Uses the node captured at the start of OnLoad.
                    RegionModule.RegionCatalogNodeId = catalogNode.CatalogNodeId;
                }
                else
                {
                    RegionModule.Visible = false;
                }
            }

            // Runs on both paths and on every request, so the unavailable message text and all
            // binding expressions are evaluated either way.
            this.DataBind();
        }
    }
}
