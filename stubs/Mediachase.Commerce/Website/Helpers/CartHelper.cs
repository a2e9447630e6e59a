// Stand-in for the commerce host library (Mediachase.Commerce.Website.Helpers): the named cart (basket, wish list) of a customer.
using System;
using System.Linq;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Security;
using Mediachase.MetaDataPlus;

namespace Mediachase.Commerce.Website.Helpers
{
    public class CartHelper
    {
        public const string WishListName = "WishList";

        private readonly string _name;
        private readonly Guid? _customerId;
        private Cart _cart;

        /// <summary>The current user's cart of this name.</summary>
        public CartHelper(string name)
        {
            _name = name;
        }

        public CartHelper(string name, Guid customerId)
        {
            _name = name;
            _customerId = customerId;
        }

        /// <summary>The cart, loaded (or created) on first use, and again once a deleted cart has been removed from the store.</summary>
        public Cart Cart
        {
            get
            {
                if (_cart == null || (_cart.ObjectState == MetaObjectState.Deleted && _cart.OrderGroupId != 0 && !OrderStore.Contains(_cart))) _cart = LoadCart();
                return _cart;
            }
        }

        /// <summary>The first order form, created if the cart has none.</summary>
        public OrderForm OrderForm
        {
            get
            {
                if (Cart.OrderForms.Count == 0) Cart.OrderForms.Add(new OrderForm());
                return Cart.OrderForms[0];
            }
        }

        /// <summary>A snapshot of the line items of all forms.</summary>
        public LineItem[] LineItems
        {
            get { return Cart.OrderForms.SelectMany(f => f.LineItems).ToArray(); }
        }

        public bool IsEmpty
        {
            get { return !Cart.OrderForms.Any(f => f.LineItems.Count > 0); }
        }

        public decimal GetTotalItemCount()
        {
            return LineItems.Sum(i => i.Quantity);
        }

        /// <summary>The cart address with this name, or null.</summary>
        public OrderAddress FindAddressByName(string name)
        {
            return Cart.OrderAddresses.FirstOrDefault(a => a.Name == name);
        }

        public LineItem AddEntry(Entry entry, decimal quantity)
        {
            return AddEntry(entry, quantity, false, null);
        }

        /// <summary>
        /// Adds the entry to the first form's line for it (or a new line in the first shipment), priced at the
        /// entry's sale price for the line's quantity; a fixed quantity replaces the line's quantity. The entry's
        /// line is removed from helperToRemove's cart when given (e.g. moving out of a wish list). Both carts are
        /// saved.
        /// </summary>
        public LineItem AddEntry(Entry entry, decimal quantity, bool fixedQuantity, CartHelper helperToRemove)
        {
            if (entry == null) throw new ArgumentNullException("entry");
            var form = OrderForm;
            var line = form.LineItems.FindItemByCatalogEntryId(entry.ID);
            if (line == null)
            {
                line = new LineItem { CatalogEntryId = entry.ID, Quantity = quantity };
                form.LineItems.Add(line);
            }
            else
            {
                line.Quantity = fixedQuantity ? quantity : line.Quantity + quantity;
            }
            line.OldQuantity = line.Quantity;
            line.DisplayName = StoreHelper.GetEntryDisplayName(entry);
            var price = StoreHelper.GetSalePrice(entry, line.Quantity);
            if (price != null) line.ListPrice = price.Amount;
            if (string.IsNullOrEmpty(Cart.BillingCurrency)) Cart.BillingCurrency = SiteContext.Current.CurrencyCode;
            OrderCalculator.NormalizeShipments(Cart);
            OrderCalculator.SumTotals(Cart);
            Cart.ObjectState = MetaObjectState.Modified;
            Cart.AcceptChanges();

            if (helperToRemove != null && helperToRemove.Cart != Cart)
            {
                var other = helperToRemove.Cart;
                var removed = false;
                foreach (var otherForm in other.OrderForms)
                {
                    var otherLine = otherForm.LineItems.FindItemByCatalogEntryId(entry.ID);
                    if (otherLine == null) continue;
                    OrderCalculator.RemoveLine(otherForm, otherLine);
                    removed = true;
                }
                if (removed)
                {
                    if (helperToRemove.IsEmpty) other.Delete();
                    else OrderCalculator.SumTotals(other);
                    other.AcceptChanges();
                }
            }
            return line;
        }

        /// <summary>Clears the checkout state of the cart: payments, shipping choices (one shipment holding every line), shipping and tax totals.</summary>
        public void Reset()
        {
            OrderCalculator.Reset(Cart);
        }

        /// <summary>
        /// Checks the cart's lines against the catalog and inventory: lines whose entry is gone, inactive or out
        /// of stock are removed, quantities above what can be ordered are lowered.
        /// </summary>
        public void Validate()
        {
            OrderCalculator.ValidateLines(Cart, new System.Collections.Generic.List<string>());
            OrderCalculator.SumTotals(Cart);
        }

        public object RunWorkflow(string name)
        {
            return OrderGroupWorkflowManager.RunWorkflow(Cart, name);
        }

        /// <summary>Marks the cart for deletion; the caller then calls Cart.AcceptChanges().</summary>
        public void Delete()
        {
            Cart.Delete();
        }

        private Cart LoadCart()
        {
            var customerId = _customerId ?? SecurityContext.Current.CurrentUserId;
            return OrderStore.Find<Cart>(c => c.Name == _name && c.CustomerId == customerId).FirstOrDefault() ?? new Cart(_name, customerId) { BillingCurrency = SiteContext.Current.CurrencyCode };
        }
    }
}
