/*
 * Code-behind for the wine detail template. On load it either hides the product, tab,
 * recently-viewed, region, breadcrumb and filter controls and shows a translated unavailable
 * message, or it configures the page. The hiding path applies when the catalog entry is missing or
 * inactive. Otherwise the faceted filter receives the node code, the base load runs, and the
 * region module stays visible only for region nodes. Both paths finish with DataBind, whose
 * expressions can read the add-to-cart text, cart service URL, parent-page link and node code
 * these properties provide.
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
    public class WineDetailTemplate : BaseCatalogTemplate
    {
        protected FacetedBrowsing ProductSearchFilter;
        protected Newsletter Newsletter;
        protected BreadCrumbs BreadCrumbs;
        protected Label UnavaibleMessage;
        protected ProductDisplayModule ProductDisplayModule;
        protected WineDetailTab WineDetailTab;
        protected RecentlyViewedModule recentView;
        protected RegionModule RegionModule;
        protected WineDetailAdvertises WineDetailAdvertises;

        #region Translation resources

        protected string AddToBasketText
        {
            get
            {
                // Reads the /WineStore/Home/AddToCart resource key.
                return LanguageManager.Instance.Translate("/WineStore/Home/AddToCart");
            }
        }

       #endregion

        protected string CartServiceUrl
        {
            get
            {
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/CartService.svc/");
            }
        }

        /// <summary>
        /// Parent of the current CMS page as found by BreadcrumbsFactory. The result is empty when
        /// the page is not an EPiServer PageBase. It is rewritten to its external friendly form
        /// when friendly URLs are on.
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

                // An empty href is used when there is no parent page.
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
        /// Throws if Node is null, since Node.ID is read without a check.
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
            // The region flag is copied before the entry check, so it is set whichever path
            // follows.
            RegionModule.IsRegion = IsRegion;
            // An inactive entry is treated exactly like a missing one. This path skips base.OnLoad
            // entirely, and Newsletter and WineDetailAdvertises stay visible.
            if (Entry == null || !Entry.IsActive)
            {
                ProductDisplayModule.Visible = false;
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
                // Set before base.OnLoad so the filter already has its node when the base load
                // runs.
                ProductSearchFilter.CatalogNodeCode = CatalogNodeCode;
                base.OnLoad(e);

                if (this.IsRegion)
                {                   

                    RegionModule.RegionCatalogNodeId = catalogNode.CatalogNodeId;
                }
                else
                {
                    // Non-region nodes hide the region module after the base load.
                    RegionModule.Visible = false;
                }
            }

            // Called on both paths, every request, including postbacks.
            this.DataBind();
        }
    }
}
