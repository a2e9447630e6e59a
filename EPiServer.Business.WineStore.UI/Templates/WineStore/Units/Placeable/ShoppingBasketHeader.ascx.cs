using System;
using System.Globalization;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Heading of the shopping basket: the item count and links that click the page's update and
    /// checkout buttons in script.
    /// </summary>
    public partial class ShoppingBasketHeader : ControlBase
    {
        private const string OpenSpanTag = "<span class=\"enoNumberItemBasket\">";
        private const string CloseSpanTag = "</span>";
        private const string ClickScript = "document.getElementById('{0}').click(); return false;";

        /// <summary>
        /// Gets or sets the number of items in the basket, already formatted.
        /// </summary>
        public string TotalItem { get; set; }

        /// <summary>
        /// Gets or sets the client ID of the page's go to checkout button.
        /// </summary>
        public string GotoCheckoutId { get; set; }

        /// <summary>
        /// Gets or sets the client ID of the page's update basket button.
        /// </summary>
        public string UpdateBasketId { get; set; }

        /// <summary>
        /// The page sets TotalItem in its own PreRender, which runs before this one.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            HeaderText.Text = string.Format(CultureInfo.CurrentCulture, Translate("/WineStore/ShoppingBasket/Labels/HeaderText"), OpenSpanTag, TotalItem, CloseSpanTag);

            // The page hides its buttons for an empty basket, so these links go with them.
            decimal totalItem;
            bool hasItems = decimal.TryParse(TotalItem, NumberStyles.Number, CultureInfo.CurrentCulture, out totalItem) && totalItem > 0;
            SetButtonLink(UpdateBasketLink, UpdateBasketId, Translate("/WineStore/ShoppingBasket/Labels/UpdateBasket"), hasItems);
            SetButtonLink(GotoCheckoutLink, GotoCheckoutId, Translate("/WineStore/ShoppingBasket/Labels/GotoCheckout"), hasItems);

            base.OnPreRender(e);
        }

        private static void SetButtonLink(System.Web.UI.WebControls.HyperLink link, string buttonId, string text, bool hasItems)
        {
            link.Visible = hasItems && !string.IsNullOrEmpty(buttonId);
            link.Text = text;
            link.ToolTip = text;
            link.Attributes["href"] = "#";
            link.Attributes["onclick"] = string.Format(CultureInfo.InvariantCulture, ClickScript, buttonId);
        }
    }
}
