/*
 * Catalog search results area whose listing, paging, comparing, cart and wish-list work runs in
 * client scripts. The control registers those scripts in OnLoad. It exposes service endpoint URLs
 * and the product compare page link for the markup to pass to the scripts. CatalogNodeCode and
 * ItemPerPage are plain settings that the host page sets. The compare page link is read from the
 * start page under the ProductComparePage property and cached once it is non-empty.
 */
using System;
using EPiServer.Common;
using EPiServer.PlugIn;
using Mediachase.Commerce.Catalog.Objects;
using EPiServer.Core;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Website.Helpers;
using Mediachase.Commerce.Catalog.Managers;
using EPiServer.Business.Commerce;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Web.WebControls;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// This defines the codebehind class for the SearchResultsModule control.
    /// </summary>
    public class SearchResultsModule : ControlBase
    {
        #region Private Fields
        /// <summary>
        /// An empty string means not yet looked up. It is also the value kept while the start page
        /// has no link.
        /// </summary>
        private string _productComparePageLink = string.Empty;
        /// <summary>
        /// Name of the start-page property that holds the compare page reference.
        /// </summary>
        private const string ProductComparePage = "ProductComparePage";
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the catalog node code.
        /// </summary>
        /// <value>The catalog node code.</value>
        public string CatalogNodeCode
        {
            // Set by the host page or markup. Nothing in this class reads it.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the number of items to show per page.
        /// </summary>
        /// <value>The itemper page.</value>
        public int ItemPerPage 
        {
            // Default is 0 when the host does not set it.
            get;
            set;
        }

        /// <summary>
        /// Gets the service URL.
        /// </summary>
        /// <value>The service URL.</value>
        protected string ServiceUrl
        {
            get
            {
                // Endpoint the product list script calls for results. The trailing slash allows
                // appending operation names.
                return UriSupport.ResolveUrlBySettings("~/Services/SearchProductService.svc/");
            }
        }

        /// <summary>
        /// Gets the cart service URL.
        /// </summary>
        /// <value>The cart service URL.</value>
        protected string CartServiceUrl
        {
            get
            {
                // Endpoint used by the add-to-cart script.
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/CartService.svc/");
            }
        }

        /// <summary>
        /// Gets the compare service URL.
        /// </summary>
        /// <value>The compare service URL.</value>
        protected string CompareServiceUrl
        {
            get
            {
                // Endpoint used by the compare script.
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/CompareProductService.svc/");
            }
        }

        /// <summary>
        /// Gets the page URL of the Product Compare page
        /// </summary>
        /// <value>The product compare page URL.</value>
        protected string ProductComparePageLink
        {
            get
            {
                // Looked up again on every read until a non-empty value is found, then reused for
                // the rest of the request.
                if (string.IsNullOrEmpty(_productComparePageLink))
                {
                    _productComparePageLink = GetPageLinkValueFromStartPage(ProductComparePage);
                }

                return _productComparePageLink;
            }
        }

        #endregion 

        #region Protected methods
        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Load"/> event.
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // The base load handling runs before the script registration.
            base.OnLoad(e);
            // Each script has its own key, so a page that hosts other controls registering the
            // same key includes the file once.
            Page.RegisterClientScriptFile("jquery.productlist.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.productlist.js"));
            Page.RegisterClientScriptFile("jquery.addToCartUtil.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.addToCartUtil.js"));
            Page.RegisterClientScriptFile("jquery.pager.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.pager.js"));
            Page.RegisterClientScriptFile("jquery.compare.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.compare.js"));
            // Uses the same key as the wine compare control, so the wish-list script is added once
            // when both controls share a page.
            Page.RegisterClientScriptFile("jquery.addtowishlist.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.addtowishlist.js"));
        }
        #endregion
    }
}
