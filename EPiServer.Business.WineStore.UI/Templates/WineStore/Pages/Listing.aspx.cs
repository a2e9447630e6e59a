/*
 * Product listing page for one catalog node. The node code is read from the page's "CatalogNode"
 * property and, together with the items-per-page setting, is handed to the faceted filter and
 * search results controls during init. On the first request the node is looked up and, if it
 * exists, up to three recent reviews for it are bound to the reviews control. On every request the
 * filter gets a cache timeout read from app settings, with a fallback of 11.
 */
#region References
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using EPiServer;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Services;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static;
using System.Configuration;
using EPiServer.Business.Commerce;
using Mediachase.Commerce.Security;
#endregion

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    /// <summary>
    /// Class Listing. 
    /// </summary>
    public partial class Listing : EPiServer.Business.Commerce.PageBase
    {
        /// <summary>
        /// Upper limit on the number of reviews requested from RecentReviewsController for the side
        /// list.
        /// </summary>
        private const int MaxNumberOfRecentReviewItem = 3;
        #region Properties
        /// <summary>
        /// Gets the catalog node code
        /// </summary>
        protected string CatalogNodeCode
        {
            get
            {
                // Null when the property is unset or not a string; BindRecentReviewData then skips
                // the review lookup.
                return CurrentPage["CatalogNode"] as string;
            }
        }

        /// <summary>
        /// Item per page
        /// </summary>
        protected int ItemPerPage
        {
            get
            {
                // An unset property falls back to the store default; otherwise the value is cast,
                // so the property must hold an int.
                if (CurrentPage["ItemPerPage"] == null)
                    return StoreConstants.DefaultItemPerPage;
                return (int)CurrentPage["ItemPerPage"];
            }
        }
        #endregion

        #region Event handler
        /// <summary>
        /// Raises the <see cref="E:Init"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Set during init, so both child controls have the node code and page size before the
            // Load phase.
            ProductSearchFilter.CatalogNodeCode = CatalogNodeCode;
            searchResultControl.CatalogNodeCode = CatalogNodeCode;
            searchResultControl.ItemPerPage = ItemPerPage;
            // The page name is HTML-encoded before it becomes the title.
            Page.Title = CurrentPage.PageName.ToHtmlEncoded();
        }

        private void BindRecentReviewData()
        {
            // With no node configured, no reviews are looked up and the review list gets no data
            // source.
            if (string.IsNullOrEmpty(CatalogNodeCode))
            { 
                return; 
            }
            // An unknown code (a renamed or deleted node) gives no node and id 0.
            CatalogNode node = CatalogContext.Current.GetCatalogNode(CatalogNodeCode);
            int nodeId = node == null ? 0 : node.CatalogNodeId;
            
            // Only a positive id reaches the controller, so the 0 from an unknown code leaves the
            // review list unbound.
            if (nodeId > 0)
            {
                RecentReviewsController reviewController = new RecentReviewsController();
                reviewController.CatalogNodeId = nodeId;
                // Catalog entries are loaded with their variations, and at most
                // MaxNumberOfRecentReviewItem reviews are returned.
                recentReviewList.DataSource = reviewController.GetRecentReviews(MaxNumberOfRecentReviewItem, Common.Comments.CommentHandler.Instance, new SearchProductService(), new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Variations));
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Assigned on every request, postbacks included, so the filter always has a timeout.
            ProductSearchFilter.CacheTimeout = CacheTimeout;
          
            if (!IsPostBack)
            {
                // Reviews are queried only on the first request; postbacks do not query them
                // again.
                BindRecentReviewData();
            }
        }

        protected int  CacheTimeout
        {
            get
            {
                // Example: "30" gives 30, while "abc", "0", "-5" or a missing key each end at 0 or
                // below and give 11.
                string catalogCacheTimeoutValue = ConfigurationManager.AppSettings["ProductListingCacheTimeout"];
                int catalogCacheTimeout = 0;
                if (!string.IsNullOrEmpty(catalogCacheTimeoutValue))
                {
                    if (!int.TryParse(catalogCacheTimeoutValue, out catalogCacheTimeout))
                    {
                        catalogCacheTimeout = 0;
                    }
                }
                
                return (catalogCacheTimeout <= 0) ? 11 : catalogCacheTimeout;
            }
        }
        #endregion

        /// <summary>
        /// Gets bottom advertise data
        /// </summary>
        protected string BottomAdvertise
        {
            get
            {
                // The XHTML property content of "BottomAdvertise" on the current page.
                return CurrentPage.GetXhtmlProperty("BottomAdvertise");
            }
        }
    }
}
