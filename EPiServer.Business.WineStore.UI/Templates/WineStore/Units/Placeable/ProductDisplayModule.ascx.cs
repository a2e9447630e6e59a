/*
 * Shows details for one catalog entry. The entry data comes from the inherited
 * DisplayModuleControlBase. On every load, postbacks included, the inherited EntryAttributes list
 * is bound to the ProductAttributes list view, and the primary image is bound separately. The buy
 * module binds itself.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using EPiServer;
using EPiServer.Core;
using EPiServer.PlugIn;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Website.Controls;
using EPiServer.Business.WineStore.Extensions;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// This defines the codebehind class for the ProductDisplayModule control.
    /// </summary>
    /// <remarks>
    /// The ProductDisplayModule control is used to show details for a catalog entry.
    /// </remarks>
    public class ProductDisplayModule : DisplayModuleControlBase
    {
        #region Controls
        /// <summary>
        /// The primary image of the entry.
        /// </summary>
        protected AssetImage PrimaryImage;

        /// <summary>
        /// The list of entry attributes.
        /// </summary>
        protected ListView ProductAttributes;

        /// <summary>
        /// The buy module of the entry.
        /// </summary>
        protected BuyModule BuyModule;
        #endregion

        #region Methods

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {  
            // EntryAttributes is provided by the base class. The list view renders one item per
            // attribute.
            this.ProductAttributes.DataSource = EntryAttributes;
            this.ProductAttributes.DataBind();
            // The image is not a child of ProductAttributes, so it needs its own DataBind for its
            // binding expressions to be evaluated.
            this.PrimaryImage.DataBind();
        }
        #endregion
    }
}
