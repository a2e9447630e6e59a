/*
 * Returns the mini cart summary for the cart named Cart.DefaultName: the item count and the
 * subtotal after discounts, as a number and formatted in the cart's billing currency.
 */
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Shared;
using Mediachase.Commerce.Storage;
using Mediachase.Commerce.Website.Helpers;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class MiniCartService : ServiceBase, IMiniCartService
    {
        private CartHelper _cartHelper = new CartHelper(Cart.DefaultName);

        public MiniCartContent ObtainMiniCartContent()
        {
            // Validation runs only for a non-empty cart. Its changes are saved with AcceptChanges
            // before the totals below are read.
            if(!_cartHelper.IsEmpty)
            {
                _cartHelper.RunWorkflow("CartValidate");
                _cartHelper.Cart.AcceptChanges();
            }

            // The subtotal is list price times quantity, summed over all line items. Line
            // discounts plus the order form discount are then subtracted. For example, items of 2
            // x 10 and 1 x 5 with line discount 1 and order discount 2 give 25 - (1 + 2) = 22.
            var subTotal = _cartHelper.LineItems.Sum(item => item.ListPrice * item.Quantity);

            var discountAmount = _cartHelper.LineItems.Sum(item => item == null ? 0 : item.LineItemDiscountAmount) + _cartHelper.OrderForm.DiscountAmount;

            var orderSubTotal = (subTotal - discountAmount);
            var formattedSubtotal = CurrencyFormatter.FormatCurrency(orderSubTotal, _cartHelper.Cart.BillingCurrency);

            return new MiniCartContent
            {
                ItemCount = _cartHelper.GetTotalItemCount(),
                Subtotal = orderSubTotal,
                FormattedSubtotal = formattedSubtotal
            };
        }
    }
}
