/*
 * Lists and edits the current user's wish list, which is a cart kept under
 * CartHelper.WishListName. WishListProducts revalidates a changed, non-empty wish list, then maps
 * each line item whose catalog entry exists and is active to a WishListItem with name, link,
 * image, rating, promotions and prices. RemoveFromWishList deletes matching line items, commits
 * the cart and returns the refreshed list. Cart validation and commits go through one static lock.
 */
using System.Collections.Generic;
using System.Globalization;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Core;
using Mediachase.Commerce;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Security;
using Mediachase.Commerce.Website.Helpers;
using PromotionHelper = EPiServer.Business.WineStore.Helpers.PromotionHelper;
using Mediachase.MetaDataPlus;

namespace EPiServer.Business.WineStore.Controllers
{
    public class WishListController
    {
        /// <summary>
        /// The lock is static, so every instance in the process shares it around cart validation
        /// and commit calls.
        /// </summary>
        private static object _lock = new object();

        private const int MaxDescriptionLimit = 200;
        private CartHelper _wishListCartHelper;
        /// <summary>
        /// Passed to PromotionHelper for promotion names; it is null when the parameterless
        /// constructor is used.
        /// </summary>
        private string _languageCode;

        /// <summary>
        /// Created on first use for the user in SecurityContext at that moment, then reused for the
        /// life of this controller.
        /// </summary>
        public CartHelper WishListCartHelper
        {
            get
            {
                if (_wishListCartHelper == null)
                {
                    _wishListCartHelper = new CartHelper(CartHelper.WishListName, SecurityContext.Current.CurrentUserId);
                }
                return _wishListCartHelper;
            }
        }

        public WishListController()
        {
        }

        public WishListController(string languageCode)
        {
            _languageCode = languageCode;
        }

        public virtual WishListResult WishListProducts
        {
            get
            {
                // The CartValidate workflow and AcceptChanges run only when the cart has pending
                // modifications, so a plain read does not rewrite it.
                if (!WishListCartHelper.IsEmpty && WishListCartHelper.Cart.ObjectState == MetaObjectState.Modified)
                {
                    lock (_lock)
                    {
                        WishListCartHelper.RunWorkflow("CartValidate");
                        WishListCartHelper.Cart.AcceptChanges();
                    }
                }

                var result = new WishListResult {IsSuccess = true};
                var items = new List<WishListItem>();
                foreach (LineItem lineItem in WishListCartHelper.LineItems)
                {
                    if (lineItem == null)
                    {
                        continue;
                    }
                    // Entries missing from the catalog or inactive come back null and are left
                    // out, so Items can be shorter than LineItems.
                    var item = GetWishListItem(lineItem);

                    if (item != null)
                    {
                        item.LineItemId = lineItem.LineItemId;
                        items.Add(item);
                    }
                }

                result.Items = items;

                // Message is set only for an empty result; IsSuccess is true either way.
                if (items.Count == 0)
                {
                    result.Message = LanguageManager.Instance.Translate("/WineStore/MyProfile/WishList/EmptyWishList");
                }
                return result;
            }
        }

        public virtual WishListResult RemoveFromWishList(int lineItemId)
        {
            // Every line item with this id is deleted, not just the first; AcceptChanges below
            // commits the deletions.
            foreach (LineItem lineItem in WishListCartHelper.LineItems)
            {
                if (lineItem.LineItemId == lineItemId)
                {
                    lineItem.Delete();
                }
            }

            lock (_lock)
            {
                WishListCartHelper.Cart.AcceptChanges();
            }
            return WishListProducts;
        }

        private WishListItem GetWishListItem(LineItem item)
        {
            // The entry is loaded with the Variations response group.
            Entry entry = CatalogContext.Current.GetCatalogEntry(item.CatalogEntryId, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Variations));

            if (entry == null || !entry.IsActive)
            {
                return null;
            }

            return ToWishListItem(entry);
        }

        private WishListItem ToWishListItem(Entry entry)
        {
            var product = new WishListItem();
            var productHelper = new ProductHelper();

            product.Code = entry.ID;
            product.Name = StoreHelper.GetEntryDisplayName(entry);
            product.ProductPageLink = UriSupport.ResolveUrlBySettings(StoreHelper.GetEntryUrl(entry));
            product.Image = entry.GetThumbnailImageLink();
            product.Rating = new RatingHelper().GetRoundedRating(entry.ID);
            product.ShortDescription = productHelper.GetProductDescription(entry, MaxDescriptionLimit);

            if (entry.Nodes != null)
            {
                product.Promotions = new PromotionHelper().GetPromotionsName(entry,_languageCode);
            }

            var price = productHelper.GetMainPrice(entry);
            var discountPrice = GetDiscountPrice(entry, price);
            product.DiscountPrice = discountPrice != null ? discountPrice.FormattedPrice : string.Empty;

            // Percentage saved from list price to discount price, rounded by decimal.Round; for
            // example, 20.00 list and 15.00 discount give (20 - 15) / 20 * 100 = 25. discountPrice
            // is non-null only when price is, so price.Amount is available here.
            if (discountPrice != null)
                product.SaveInformation = string.Format(CultureInfo.InvariantCulture, LanguageManager.Instance.Translate("/WineStore/Service/saveinformation"), decimal.Round((price.Amount - discountPrice.Amount) / price.Amount * 100));
            
            product.ListPrice = price == null ? string.Empty : price.FormattedPrice;

            // Quantities are worked out against the default shopping cart, not the wish list.
            product.Quantities = productHelper.GetQuantities(entry, new CartHelper(Cart.DefaultName));

            return product;
        }

        /// <summary>
        /// Returns the catalog discount only when it is strictly below the main price. A missing
        /// main price, or a discount that is equal or higher, yields null, which leaves
        /// DiscountPrice empty and SaveInformation unset.
        /// </summary>
        private static Price GetDiscountPrice(Entry entry, Price mainPrice)
        {
            if (mainPrice == null)
            {
                return null;
            }

            var discount = StoreHelper.GetDiscountPrice(entry);
            if (discount != null && discount.Amount < mainPrice.Amount)
            {
                return discount;
            }
            return null;
        }
    }
}
