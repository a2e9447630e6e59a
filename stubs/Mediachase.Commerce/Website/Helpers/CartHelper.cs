// Stand-in for the commerce host library (Mediachase.Commerce.Website.Helpers): the named cart (basket, wish list) of a customer.
using System;
using System.Linq;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Security;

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

        /// <summary>The cart, loaded (or created) on first use.</summary>
        public Cart Cart
        {
            get { return _cart ?? (_cart = LoadCart()); }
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
        /// Adds the entry (or adds to its line), priced for the quantity; a fixed quantity replaces the line's
        /// quantity. The entry is removed from helperToRemove's cart when given (e.g. moving out of a wish list).
        /// </summary>
        public LineItem AddEntry(Entry entry, decimal quantity, bool fixedQuantity, CartHelper helperToRemove)
        {
            throw new NotImplementedException();
        }

        /// <summary>Clears the checkout state of the cart (payments, shipment addresses and methods).</summary>
        public void Reset()
        {
            throw new NotImplementedException();
        }

        /// <summary>Checks the cart's line items against the catalog and inventory.</summary>
        public void Validate()
        {
            throw new NotImplementedException();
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
            return OrderStore.Find<Cart>(c => c.Name == _name && c.CustomerId == customerId).FirstOrDefault() ?? new Cart(_name, customerId);
        }
    }
}
