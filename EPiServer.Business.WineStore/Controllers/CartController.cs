/*
 * Adds products to the shopping cart and moves or adds them to the wish list. Both public methods
 * validate their arguments, load the catalog entry with the full response group, and silently do
 * nothing when the entry is missing. Adding to the cart is gated on the entry being active, within
 * its start and end dates, and within the helper's maximum quantity. Adding to the wish list moves
 * an existing cart line across instead of duplicating it. Changes are committed through
 * AcceptChanges on the cart.
 */
namespace EPiServer.Business.WineStore.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Mediachase.Commerce.Catalog;
    using Mediachase.Commerce.Catalog.Managers;
    using Mediachase.Commerce.Catalog.Objects;
    using Mediachase.Commerce.Orders;
    using Mediachase.Commerce.Website.Helpers;
    using Helpers;
    using Mediachase.Commerce.Orders.Dto;

    /// <summary>
    /// Provide functions for Cart feature
    /// </summary>
    public class CartController
    {
        private CartHelper _cartHelper;
        /// <summary>
        /// Passed to AddEntry when adding to the cart; the default constructor points it at the
        /// wish list.
        /// </summary>
        private CartHelper _cartHelperToRemove;
        private ProductHelper _productHelper;
        private CatalogEntryResponseGroup _responseGroup;
        private Func<string, CatalogEntryResponseGroup, Entry> _getCatalogEntry;

        public CartController()
            : this(new CartHelper(Cart.DefaultName), new CartHelper(CartHelper.WishListName), new ProductHelper(),
                new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.CatalogEntryFull), CatalogContext.Current.GetCatalogEntry)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CartController"/> class.
        /// </summary>
        /// <param name="cartHelper">The cart helper.</param>
        /// <param name="cartHelperToRemove">The cart helper to remove.</param>
        /// <param name="productHelper">The product helper.</param>
        /// <param name="responseGroup">The response group.</param>
        /// <param name="getCatalogEntry">The method to get catalog entry.</param>
        public CartController(CartHelper cartHelper, CartHelper cartHelperToRemove, ProductHelper productHelper,
                                CatalogEntryResponseGroup responseGroup, Func<string, CatalogEntryResponseGroup, Entry> getCatalogEntry)
        {
            _cartHelper = cartHelper;
            _cartHelperToRemove = cartHelperToRemove;
            _productHelper = productHelper;
            _responseGroup = responseGroup;
            _getCatalogEntry = getCatalogEntry;
            // Every construction resets the order form's authorized and captured payment totals to
            // zero whenever an order form exists.
            if (_cartHelper != null && _cartHelper.OrderForm != null)
            {
                _cartHelper.OrderForm.AuthorizedPaymentTotal = decimal.Zero;
                _cartHelper.OrderForm.CapturedPaymentTotal = decimal.Zero;
            }
        }

        /// <summary>
        /// Add an item to Shopping cart.
        /// </summary>
        /// <param name="productCode">The CatalogEntry ID</param>
        /// <param name="quantity">The purchased quantity</param>
        /// <exception cref="System.ArgumentNullException">productCode</exception>
        /// <exception cref="System.IO.InvalidDataException">quantity</exception>
        public virtual void AddToCart(string productCode, int quantity)
        {
            if (string.IsNullOrEmpty(productCode))
            {
                throw new ArgumentNullException("productCode");
            }

            if (quantity <= 0)
            {
                throw new System.IO.InvalidDataException("quantity");
            }

            Entry entry = _getCatalogEntry(productCode, _responseGroup);

            if (entry == null)
            {
                return;
            }

            // Computed before the checks below; a request above this limit adds nothing and raises
            // no error. For example, with a maximum of 5, a quantity of 3 is added and a quantity
            // of 6 is ignored.
            int maximumQuantity = _productHelper.CalculateMaximumQuantity(entry, _cartHelper);

            // The entry must be active, must have started and must not have ended relative to the
            // local clock, and the requested quantity must fit the maximum.
            if (entry.IsActive && entry.StartDate.CompareTo(DateTime.Now) <= 0
                && entry.EndDate.CompareTo(DateTime.Now) >= 0 && quantity <= maximumQuantity)
            {
                var isExisted = false;
                // Every line item already holding this entry has the new quantity added to it.
                foreach (LineItem item in _cartHelper.LineItems.Where(item => item.CatalogEntryId.Equals(entry.ID)))
                {
                    isExisted = true;
                    item.Quantity += quantity;
                }

                if (!isExisted)
                {
                    // AddEntry is only called for a new line; an existing line is changed in place
                    // and saved by the AcceptChanges call below.
                    _cartHelper.AddEntry(entry, quantity, false, _cartHelperToRemove);
                }
                else
                {
                    _cartHelper.Cart.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Add to Wish List.
        /// </summary>
        /// <param name="productCode">The CatalogEntry ID</param>
        /// <param name="quantity">The purchased quantity</param>
        /// <exception cref="System.ArgumentNullException">productCode</exception>
        /// <exception cref="System.IO.InvalidDataException">quantity</exception>
        public virtual void AddToWishList(string productCode, int quantity)
        {
            if (string.IsNullOrEmpty(productCode))
            {
                throw new ArgumentNullException("productCode");
            }

            if (quantity <= 0)
            {
                throw new System.IO.InvalidDataException("quantity");
            }

            Entry entry = _getCatalogEntry(productCode, _responseGroup);

            if (entry == null)
            {
                return;
            }

            // Only IsActive is checked here; the start and end dates are not.
            if (entry.IsActive)
            {
                // A fresh wish-list helper is created here, separate from the one injected into
                // the constructor.
                var cart = new CartHelper(CartHelper.WishListName);
                var item = _cartHelper.LineItems.FirstOrDefault(i => i.CatalogEntryId == entry.ID);

                if (item != null)
                {
                    // When the product is already in the cart, the whole cart quantity moves to
                    // the wish list and the quantity argument is ignored; the cart line is then
                    // deleted.
                    cart.AddEntry(entry, item.Quantity);
                    item.Delete();
                    if (_cartHelper.IsEmpty)
                    {
                        // A cart left empty by the move is deleted.
                        _cartHelper.Delete();
                    }
                }
                else
                {
                    cart.AddEntry(entry, quantity);
                }

                // The cart is saved on both paths, including after it has been deleted.
                _cartHelper.Cart.AcceptChanges();
            }
        }
    }
}
