/*
 * Search results page that prepares data for client scripts. It supplies the search term from the
 * query string, the page size, a wish list link, and the URLs of the product, review, page and
 * combined search operations and of the cart service. On every load it also registers the wish
 * list, result list, pager and search result scripts.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using EPiServer;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable;
using EPiServer.Business.WineStore.Services;
using EPiServer.Common.Comments;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Core;
using EPiServer.Business.Commerce;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    /// <summary>
    /// Search result page
    /// </summary>
    public partial class SearchResult : EPiServer.Business.Commerce.PageBase
    {
        #region Properties

        /// <summary>
        /// Search Criteria
        /// </summary>
        protected string SearchText
        {
            get
            {
                // The "search" query value is encoded for JavaScript before it is handed out.
                return Request.QueryString["search"].ToJavaScriptEncoded();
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
                // so it must hold an int.
                if (CurrentPage["ItemPerPage"] == null)
                    return StoreConstants.DefaultItemPerPage;
                return (int)CurrentPage["ItemPerPage"];
            }
        }

        /// <summary>
        /// My wishlist link
        /// </summary>
        protected string MyWishListPageUrl
        {
            get
            {
                PageData startPage = DataFactory.Instance.GetPage(PageReference.StartPage);
                PageReference myWishListPageLink = startPage["MyWishListPageLink"] as PageReference;
                // Falls back to the start page link when the start page has no wish list link.
                if (myWishListPageLink == null)
                {
                    return PageReference.StartPage.GetFriendlyPageLink();
                }
                return myWishListPageLink.GetFriendlyPageLink();
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Raises the <see cref="E:Init"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The page name is HTML-encoded before it becomes the title.
            Page.Title = CurrentPage.PageName.ToHtmlEncoded();
        }

        /// <summary>
        /// Handle OnLoad event
        /// </summary>
        /// <param name="e">EventArg</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Scripts are registered after base.OnLoad on every load, postbacks included.
            Page.RegisterClientScriptFile("jquery.addtowishlist.js",
                UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.addtowishlist.js"));
            // The registration key "jquery.productlistsearch.js" differs from the file it points
            // to, jquery.searchresultlist.js.
            Page.RegisterClientScriptFile("jquery.productlistsearch.js",
                UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.searchresultlist.js"));
            Page.RegisterClientScriptFile("jquery.pager.js",
                UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.pager.js"));
            Page.RegisterClientScriptFile("jquery.searchresult.js",
                UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.searchresult.js"));
        }
        #endregion

        /// <summary>
        /// Gets search Service URL 
        /// </summary>
        protected string SearchProductServiceUrl
        {
            get
            {
                // Product keyword search lives on SearchProductService, while review, combined and
                // page searches are separate operations on SearchService.
                return UriSupport.ResolveUrlBySettings("~/Services/SearchProductService.svc/SearchProductsByKeyword");
            }
        }

        /// <summary>
        /// Gets search review service url
        /// </summary>
        protected string SearchReviewServiceUrl
        {
            get
            {
                return UriSupport.ResolveUrlBySettings("~/Services/SearchService.svc/SearchReview");
            }
        }

        /// <summary>
        /// Gets search all service url.
        /// </summary>
        protected string SearchAllServiceUrl
        {
            get
            {
                return UriSupport.ResolveUrlBySettings("~/Services/SearchService.svc/SearchAllByKeyword");
            }
        }

        /// <summary>
        /// Gets search page service url
        /// </summary>
        protected string SearchPageServiceUrl
        {
            get
            {
                return UriSupport.ResolveUrlBySettings("~/Services/SearchService.svc/SearchPagesByKeyword");
            }
        }

        /// <summary>
        /// Gets request cart service URL.
        /// </summary>
        protected string CartServiceUrl
        {
            get
            {
                // Base address of the cart service; the trailing slash lets operation names be
                // appended.
                return UriSupport.ResolveUrlBySettings("~/Services/CartService.svc/");
            }
        }
    }
}
