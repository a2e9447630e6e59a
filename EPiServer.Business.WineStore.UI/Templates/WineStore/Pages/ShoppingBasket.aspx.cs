using System;
using System.Web.UI.WebControls;
using EPiServer.Core;
using EPiServer.Business.WineStore.Extensions;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Website.Helpers;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Objects;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.Commerce;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    /// <summary>
    /// Code behind of Page Shopping Basket
    /// </summary>
    public partial class ShoppingBasket : EPiServer.Business.Commerce.PageBase
    {
        /// <summary>
        /// Set only in OnPreRender, so BasketHeaderText reads 0 if it is used before then.
        /// </summary>
        decimal _totalItems = 0;
        const string OpenSpanTag = "<span class=\"enoNumberItemBasket\">";
        const string CloseSpanTag = "</span>";

        /// <summary>
        /// One helper for the default cart, made with the page instance.
        /// </summary>
        CartHelper _cartHelper = new CartHelper(Mediachase.Commerce.Orders.Cart.DefaultName);

        /// <summary>
        /// Header text
        /// </summary>
        protected string BasketHeaderText
        {
            get
            {
                // A count of zero is formatted apart, because the "#" format gives an empty string
                // for 0.
                return string.Format(Translate("/WineStore/ShoppingBasket/Labels/HeaderText"), OpenSpanTag, _totalItems == 0 ?  _totalItems.ToString() : _totalItems.ToString("#"), CloseSpanTag);
            }
        }

        /// <summary>
        /// Gets checkout page link
        /// </summary>
        protected string CheckoutPageLink
        {
            get
            {
                // Checkout link read from the summary control; it is used in init, so that control
                // must be ready by then.
                return SummaryControl.GotoCheckoutPageLink;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Settings are applied before the handlers are attached and before the base init runs.
            DefaultSettings();
            this.UpdateBasket.Click += new EventHandler(UpdateBasket_Click);
            this.ItemListControl.UpdateControl += new ShoppingBasketItemList.UpdateControlHandler(ItemListControl_UpdateControl);
            this.PromotionControl.UpdateControl += new BasketPromotion.UpdateControlHandler(PromotionControl_UpdateControl);
            this.YouMayAlsoLikeControl.UpdateControl += new YouMayAlsoLike.UpdateControlHandler(YouMayAlsoLikeControl_UpdateControl);

            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The count is read late so it includes changes from this postback's event handlers.
            _totalItems = _cartHelper.GetTotalItemCount();
            this.HeaderPanel.TotalItem = _totalItems == 0 ?  _totalItems.ToString() : _totalItems.ToString("#");
            
            // With an empty basket there is nothing to update or check out, so both buttons are
            // hidden.
            UpdateBasket.Visible = _totalItems > 0;
            GotoCheckout.Visible = _totalItems > 0;
            base.OnPreRender(e);
        }


        /// <summary>
        /// Event is called when clicking Update Basket button
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event argument</param>
        private void UpdateBasket_Click(object sender, EventArgs e)
        {
            // Validates the whole page on purpose; nothing changes unless every validator passes.
            this.Validate();

            if (this.IsValid)
            {
                // The promotion code is applied before the items are updated, so the totals use
                // it.
                this.PromotionControl.ApplyPromotionCode();
                this.ItemListControl.UpdateShoppingBasket();
            }
        }

        /// <summary>
        /// Update ShoppingBasket control with new line item data
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arugment</param>
        private void ItemListControl_UpdateControl(object sender, EventArgs e)
        {
            // Promotion first, then cross-sell, then basket; the basket call with false comes
            // last, after the item change.
            this.PromotionControl.ApplyPromotionCode();    
            this.YouMayAlsoLikeControl.UpdateCrossSellData();
            //Update basket
            this.ItemListControl.UpdateShoppingBasket(false);
        }

        /// <summary>
        /// Update shopping basket and cross-sell data after the promotion changes
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arugment</param>
        private void PromotionControl_UpdateControl(object sender, EventArgs e)
        {
            // A changed promotion updates the basket first, then the cross-sell data.
            this.ItemListControl.UpdateShoppingBasket();
            this.YouMayAlsoLikeControl.UpdateCrossSellData();
        }

        /// <summary>
        /// Update shopping basket with newly added items into cart data.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void YouMayAlsoLikeControl_UpdateControl(object sender, EventArgs e)
        {   
            //Update promotion data
            this.PromotionControl.ApplyPromotionCode();
            //Update basket
            this.ItemListControl.UpdateShoppingBasket(false);
        }

        /// <summary>
        /// Initialize default settings for controls in ShoppingBasket
        /// </summary>
        private void DefaultSettings()
        {
            this.UpdateBasket.ToolTip = Translate("/WineStore/ShoppingBasket/Labels/UpdateBasket");
            this.GotoCheckout.ToolTip = Translate("/WineStore/ShoppingBasket/Labels/GotoCheckout");
            this.GotoCheckout.PostBackUrl = CheckoutPageLink;
            // The header gets the client IDs so its own buttons can act for these ones in script.
            this.HeaderPanel.GotoCheckoutId = this.GotoCheckout.ClientID;
            this.HeaderPanel.UpdateBasketId = this.UpdateBasket.ClientID;
        }
    }
}
