using System.Collections.Generic;
using System.Linq;
using EPiServer.Business.Commerce.Extensions;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Shared;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Website.Helpers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units
{
    /// <summary>
    /// Base class for shopping basket user control
    /// </summary>
    public class ShoppingBasketControlBase : ControlBase
    {
        /// <summary>
        /// Every instance works on the cart with the default name.
        /// </summary>
        private readonly CartHelper _cartHelper = new CartHelper(Cart.DefaultName);

        /// <summary>
        /// Gets the cart helper.
        /// </summary>
        /// <value>The cart helper.</value>
        protected CartHelper CartHelper
        {
            get
            {
                return _cartHelper;
            }
        }

        /// <summary>
        /// Runs the cart validate workflow.
        /// </summary>
        /// <param name="isValidate">if set to <c>true</c> [is validate].</param>
        protected virtual void RunCartValidateWorkflow(bool isValidate)
        {
            CartHelper.Validate();
            // The workflow runs only for a cart that is not empty and only when asked; Validate
            // always runs.
            if (!CartHelper.IsEmpty && isValidate)
            {
                // Reset comes before the CartValidate workflow so the workflow starts from fresh
                // cart data.
                CartHelper.Reset();
                CartHelper.RunWorkflow("CartValidate");
                if (CartHelper.IsEmpty)
                {
                    // A cart that the workflow left empty is deleted before the changes are saved.
                    CartHelper.Delete();
                }
                CartHelper.Cart.AcceptChanges();
            }
        }

        /// <summary>
        /// Gets the buy module items.
        /// </summary>
        /// <param name="isValidate">if set to <c>true</c> [is validate].</param>
        /// <returns></returns>
        protected virtual IEnumerable<LineItem> GetItemsInShoppingBasket(bool isValidate)
        {
            RunCartValidateWorkflow(isValidate);
            if (!CartHelper.IsEmpty)
            {
                return CartHelper.LineItems;
            }

            return new List<LineItem>();
        }

        /// <summary>
        /// Gets the sub total price.
        /// </summary>
        /// <value>The sub total price.</value>
        protected decimal SubTotalPrice
        {
            get
            {
                // List price times quantity before discounts, e.g. 2 bottles at 15 give 30.
                return CartHelper.LineItems.Sum(item => item.ListPrice * item.Quantity);
            }
        }

        /// <summary>
        /// Gets the order discount.
        /// </summary>
        /// <value>The order discount.</value>
        protected decimal OrderDiscount
        {
            get
            {
                // Line discounts are added to the order-form discount; with lines 30 and 20, a
                // line discount of 3 and an order discount of 5, the total discount is 8.
                return CartHelper.LineItems.Sum(item => this.GetItemDiscount(item)) + CartHelper.OrderForm.DiscountAmount;
            }
        }

        /// <summary>
        /// Gets the company discount.
        /// </summary>
        /// <value>The company discount.</value>
        protected decimal CompanyDiscount
        {
            get
            {
                // Always zero here, so it does not change the total.
                return 0m;
            }
        }

        /// <summary>
        /// Gets the total order.
        /// </summary>
        /// <value>The total order.</value>
        protected decimal TotalOrder
        {
            get
            {
                // Subtotal 50 minus discount 8 plus company discount 0 gives 42.
                return this.SubTotalPrice - (this.OrderDiscount + this.CompanyDiscount);
            }
        }

        /// <summary>
        /// Formats the item discount.
        /// </summary>
        /// <param name="currentLineItem">The current line item.</param>
        /// <returns></returns>
        protected string GetFormattedItemDiscount(LineItem currentLineItem)
        {
            return CurrencyFormatter.FormatCurrency(this.GetItemDiscount(currentLineItem), SiteContext.Current.CurrencyCode);
        }

        /// <summary>
        /// Gets the formatted item discount.
        /// </summary>
        /// <param name="currentLineItem">The current line item.</param>
        /// <returns></returns>
        protected decimal GetItemDiscount(LineItem currentLineItem)
        {
            if (currentLineItem == null)
            {
                return 0m;
            }

            return currentLineItem.LineItemDiscountAmount;
        }
    }
}
