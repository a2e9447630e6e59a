using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer.PlugIn;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// This defines the code behind for the Recent Reviews Tab control. The control will display
    /// a tab where recent reviews are displayed on a product
    /// </summary>
    public class RecentReviewsTab : ControlBase
    {
        /// <summary>
        /// The control for adding a review.
        /// </summary>
        protected AddReviewModule addReviewControl;

        #region Public Properties
        /// <summary>
        /// Gets or sets the catalog entry id.
        /// </summary>
        /// <value>The catalog entry id.</value>
        public int CatalogEntryId { get; set; }

        /// <summary>
        /// Gets or sets the recent reviews service URL.
        /// </summary>
        /// <value>The recent reviews service URL.</value>
        public string RecentReviewsServiceUrl { get; set; }

        /// <summary>
        /// Gets or sets the expert review image url.
        /// </summary>
        /// <value>The expert review image url.</value>
        public string ExpertReviewImageUrl { get; set; }

        /// <summary>
        /// Gets or sets the catalog entry code.
        /// </summary>
        /// <value>The catalog entry code.</value>
        public string CatalogEntryCode { get; set; }
        #endregion
    }
}
