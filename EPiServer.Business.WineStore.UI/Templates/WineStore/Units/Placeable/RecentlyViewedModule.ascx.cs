/*
 * Shows the products the visitor has browsed recently, or hides itself when there are none.
 * Page_Load binds on every request, postbacks included. BindData asks a new
 * RecentlyViewedController for the browse history. It passes CurrentProductCode when the host page
 * set one, otherwise it calls the overload without arguments.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using EPiServer;
using EPiServer.PlugIn;
using EPiServer.Business.WineStore.Controllers;
using Mediachase.Commerce.Catalog.Objects;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
	/// <summary>
	/// This defines the codebehind class for the <see cref="RecentlyViewedModule"/> control, which
	/// displays a list of products that the user has recently visited.
	/// </summary>
    public class RecentlyViewedModule : ControlBase
    {
        /// <summary>
        /// The list of recently viewed products.
        /// </summary>
        protected ListView recentViewList;

        #region Properties

		/// <summary>
		/// Gets or sets the current product code.
		/// </summary>
		/// <value>The current product code.</value>
		/// <remarks>The current product is the product code of the currently viewed product, if
		/// there is one.</remarks>
        public string CurrentProductCode { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // No postback check, so the history is fetched and rebound on every request.
            BindData();
        }

		/// <summary>
		/// Binds the data to the list of recently viewed items.
		/// </summary>
        private void BindData()
        {
            // A new controller per binding, so no state carries over between requests through this
            // control.
            var recentlyViewedController = new RecentlyViewedController();

			// Gets the list of recently viewed items
            var list = string.IsNullOrEmpty(CurrentProductCode) ? recentlyViewedController.GetBrowseHistory() : recentlyViewedController.GetBrowseHistory(CurrentProductCode);

			// Hide the recently viewed items list if the current user hasn't seen anything
            if(list != null && list.Count > 0)
            {
                // The list view renders one item per history entry returned by the controller.
                recentViewList.DataSource = list;
                recentViewList.DataBind();
            }
            else
            {
                // Hiding the whole user control also hides any heading or frame in its markup, not
                // just the list.
                this.Visible = false;
            }
        }
        #endregion
    }
}
