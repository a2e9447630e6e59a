/*
 * Code-behind for a product detail tab area. On load it hands the Entry's id and code, the reviews
 * service URL and the expert image URL to the nested reviews tab. It then binds the control,
 * registers the two review scripts and reads the maximum number of suggested items from the start
 * page. The remaining properties report the Entry's bundle state and whether the also-like tab is
 * visible, both worked out from the Entry.
 */
using System;
using System.Web.UI.WebControls;
using EPiServer.Business.Commerce;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.Commerce.Services;
using EPiServer.Business.WineStore.Extensions;
using Mediachase.Commerce;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Core;
using Mediachase.MetaDataPlus.Configurator;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Class that represents Product details tab page control.
    /// </summary>
    public partial class WineDetailTab : ControlBase
    {
        #region Non-personalizable properties

        /// <summary>
        /// Max number of item
        /// </summary>
        public int MaxNumItemsToShow { get; set; }

        /// <summary>
        /// Must be set by the host before Page_Load, which reads it without a null check.
        /// </summary>
        public Entry Entry { get; set; }

        #endregion

        #region Constants

        private const string MAXNUM_ITEMS_PROPERTY = "YouMayAlsoLike_MaxItems";

        #endregion

        #region Page Events

        /// <summary>
        /// The Page Load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            RecentReviewsTabControl.CatalogEntryId = Entry.CatalogEntryId;
            RecentReviewsTabControl.CatalogEntryCode = Entry.ID;
            RecentReviewsTabControl.RecentReviewsServiceUrl = RecentReviewsServiceUrl;
            RecentReviewsTabControl.ExpertReviewImageUrl = ExpertReviewImageUrl;
            // DataBind runs before MaxNumItemsToShow is assigned below, so binding expressions
            // evaluated here see the value it held before.
            DataBind();

            Page.RegisterClientScriptFile("jquery.RecentReviews.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.RecentReviews.js"));
            Page.RegisterClientScriptFile("jquery.reviewdialog.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.reviewdialog.js"));

            MaxNumItemsToShow = GetPropertyValue(MAXNUM_ITEMS_PROPERTY);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Gets recent reviews service url.
        /// </summary>
        protected string RecentReviewsServiceUrl { get { return UriSupport.ResolveUrlBySettings("~/Services/RecentReviewsService.svc/"); } }

        /// <summary>
        /// Gets or sets the comment entity type.
        /// </summary>
        public CommentEntityType EntityType { get; set; }

        /// <summary>
        /// Gets expert review image absolute url.
        /// </summary>
        protected string ExpertReviewImageUrl { get { return UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Images/Products/expertReviewImg.png"); } }

        #endregion

        #region Private Methods

        /// <summary>
        /// Looks the property up on the start page and returns it only when it is present, not null
        /// and typed int; otherwise it returns -1. Example: a value of 8 gives 8, while a missing
        /// property or a string "8" gives -1.
        /// </summary>
        private int GetPropertyValue(string propertyName)
        {
            var p = StartPageData.Property[propertyName];
            if (p != null && (!p.IsNull) && p.PropertyValueType == typeof(int))
            {
                return (int)p.Value;
            }

            return -1;
        }

        /// <summary>
        /// Decided by YouMayAlsoLikeController from the Entry and evaluated again on each read.
        /// </summary>
        protected bool IsYouMayAlsoLikeTabVisible
        {
            get
            {
                return EPiServer.Business.WineStore.Controllers.YouMayAlsoLikeController.IsTabVisible(Entry);
            }
        }

        protected bool IsBundleOrPackage
        {
            get { return Entry.IsBundleOrPackage(); }
        }
        #endregion
    }
}
