using System;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Shows the details of a bundle or package entry, as ProductDisplayModule does for a product.
    /// </summary>
    public partial class ProductBundleDisplayModule : DisplayModuleControlBase
    {
        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.ProductAttributes.DataSource = EntryAttributes;
            this.ProductAttributes.DataBind();
            this.PrimaryImage.DataBind();
        }
    }
}
