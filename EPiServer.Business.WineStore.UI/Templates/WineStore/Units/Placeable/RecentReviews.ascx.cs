/*
 * Lists recent product reviews from a DataSource that the host sets before binding. The overridden
 * DataBind chooses between the review repeater and the empty placeholder. Page_Load triggers it
 * only on the first request. The protected Get* helpers are called from the repeater template with
 * the current RepeaterItem. Each reads the item's ProductRecentReview and returns a display value,
 * with an empty string or the default image path when the review has no product.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Core;
using EPiServer.PlugIn;
using EPiServer.Business.WineStore.Controllers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Dto;
using EPiServer.Common;
using EPiServer.Business.Commerce.Services;
using EPiServer.Common.Security;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// This defines the codebehind class for the RecentReviews control.
    /// </summary>
    /// <remarks>
    /// The RecentReviews control is used to list product reviews in catalog.
    /// </remarks>
    public class RecentReviews : ControlBase
    {
        #region Controls
        /// <summary>
        /// The list of reviews.
        /// </summary>
        protected Repeater RecentReviewList;

        /// <summary>
        /// Shown when there are no reviews.
        /// </summary>
        protected PlaceHolder EmptyReviewList;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value>The data source.</value>
        public IList<ProductRecentReview> DataSource { get; set; }

        #endregion

        #region Protected methods
        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request keeps postbacks from rebuilding the list. The
            // repeater keeps whatever it restored.
            if (!this.IsPostBack)
            {
                // Calls the override below, so the visibility switch and the repeater binding
                // happen together.
                DataBind();
            }
        }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        /// <param name="objRepeaterItem">The obj repeater item.</param>
        /// <returns></returns>
        protected string GetProductName(RepeaterItem objRepeaterItem)
        {
            // DataItem is set only while the repeater is binding, which is when the template
            // expressions run.
            var review = objRepeaterItem.DataItem as ProductRecentReview;

            // Reviews may exist without a loaded product. In that case name, rating and link all
            // come back empty.
            if (review.Product == null)
            {
                return String.Empty;
            }

            return review.Product.Name;
        }

        /// <summary>
        /// Gets the product Comment's Body text.
        /// </summary>
        /// <param name="objRepeaterItem">The obj repeater item.</param>
        /// <returns></returns>
        protected string GetCommentBody(RepeaterItem objRepeaterItem)
        {
            var contentReview = objRepeaterItem.DataItem as ProductRecentReview;
            // The body is returned as stored, with no encoding applied here.
            return contentReview.Body;
        }

        /// <summary>
        /// Gets the product rating.
        /// </summary>
        /// <param name="objRepeaterItem">The obj repeater item.</param>
        /// <returns></returns>
        protected string GetProductRating(RepeaterItem objRepeaterItem)
        {
            var review = objRepeaterItem.DataItem as ProductRecentReview;

            if (review.Product == null)
            {
                return String.Empty;
            }

            // Rating is returned as the product's own string form.
            return review.Product.Rating;
        }

        /// <summary>
        /// Gets the url for the product page.
        /// </summary>
        /// <param name="objRepeaterItem">The obj repeater item.</param>
        /// <returns></returns>
        protected string GetProductPageLink(RepeaterItem objRepeaterItem)
        {
            var review = objRepeaterItem.DataItem as ProductRecentReview;

            if (review.Product == null)
            {
                return String.Empty;
            }

            // The link is used as given, with no URL resolution here.
            return review.Product.ProductPageLink;
        }

        /// <summary>
        /// Gets the link for the image used to present the product.
        /// </summary>
        /// <param name="objRepeaterItem">The obj repeater item.</param>
        /// <returns></returns>
        protected string GetProductImageLink(RepeaterItem objRepeaterItem)
        {
            var review = objRepeaterItem.DataItem as ProductRecentReview;

            if (review.Product == null)
            {

                // Falls back to the store's default image, so the image tag never gets an empty
                // source.
                return AssetController.GetDefaultImagePath;
            }

            return review.Product.Image;
        }

        /// <summary>
        /// Determines whether the specified repeater item is pending.
        /// </summary>
        /// <param name="objRepeaterItem">The obj repeater item.</param>
        /// <returns></returns>
        protected bool IsPending(RepeaterItem objRepeaterItem)
        {
            var contentReview = objRepeaterItem.DataItem as ProductRecentReview;

            // This helper alone tolerates a DataItem that isn't a ProductRecentReview and reports
            // it as not pending.
            if (contentReview == null)
            {
                return false;
            }

            // True only for the Pending status. Any other status, approved or not, gives false.
            return contentReview.Status == EntityStatus.Pending;
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Binds a data source to the invoked server control and all its child controls.
        /// </summary>
        public override void DataBind()
        {
            // The base call binds this control's own expressions first. The repeater is bound
            // afterwards, and only when there is data.
            base.DataBind();

            // A null or empty list both lead to the empty-state placeholder.
            if (this.DataSource != null && this.DataSource.Count > 0)
            {
                RecentReviewList.Visible = true;
                EmptyReviewList.Visible = false;
                // The same list instance is handed to the repeater, and its items become the
                // DataItem seen by the helpers above.
                RecentReviewList.DataSource = this.DataSource;
                RecentReviewList.DataBind();
            }
            else
            {
                // The repeater is hidden but not cleared. Whatever it held before is simply not
                // rendered.
                RecentReviewList.Visible = false;
                EmptyReviewList.Visible = true;
            }
        }
        #endregion
    }
}
