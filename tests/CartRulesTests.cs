/*
 * Tests the cart and wish-list rules of CartService, MiniCartService and WishListService. The
 * CartHelper contents are read back after each service call. The Call helper imitates a WCF call:
 * it uses a new CartService each time and puts the session's anti-forgery token into the tokenKey
 * cookie before the operation runs. Quantities, prices and discounts come from the site's
 * catalogue entries W-001 to W-006. The mini cart and wish list are filled directly with
 * CartHelper, without any token.
 */
using System;
using System.IO;
using System.Linq;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.Services;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Website.Helpers;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class CartRulesTests
    {
        [Fact]
        public void CartServiceRefusesAnEmptyCodeOrANonPositiveQuantityWithItsMessage()
        {
            SiteHost.Run(CartServiceRefusesAnEmptyCodeOrANonPositiveQuantityWithItsMessageInSite);
        }

        private static void CartServiceRefusesAnEmptyCodeOrANonPositiveQuantityWithItsMessageInSite()
        {
            using (new RequestContext())
            {
                var service = new CartService();

                // An empty product code is refused with the service's own message, before any
                // quantity or product lookup.
                var noCode = service.AddToCart("", 1);
                Assert.False(noCode.IsSuccess);
                Assert.Equal("No product code was given.", noCode.Message);

                var noQuantity = service.AddToWishList("WINE-1", 0);
                Assert.False(noQuantity.IsSuccess);
                // The expected message comes from the language files. The extra check makes sure
                // the translation key exists and did not fall back to the "Missing text"
                // placeholder.
                Assert.Equal(Core.LanguageManager.Instance.Translate("/WineStore/Service/NoProductQuantity"), noQuantity.Message);
                Assert.DoesNotContain("Missing text", noQuantity.Message);
            }
        }

        [Fact]
        public void AddToCartPutsAProductInTheCartAndAddToWishListMovesItThere()
        {
            SiteHost.Run(AddToCartPutsAProductInTheCartAndAddToWishListMovesItThereInSite);
        }

        private static void AddToCartPutsAProductInTheCartAndAddToWishListMovesItThereInSite()
        {
            using (var request = new RequestContext())
            {
                Assert.True(Call(request, s => s.AddToCart("W-001", 2)).IsSuccess);
                var line = new CartHelper(Cart.DefaultName).LineItems.Single();
                Assert.Equal("W-001", line.CatalogEntryId);
                Assert.Equal(2m, line.Quantity);
                Assert.Equal(19.50m, line.ListPrice);

                // Moving an item to the wish list takes the whole cart line. The wish list then
                // holds the 2 bottles that were in the cart, not the quantity of 1 that was asked
                // for, and the cart is left empty.
                Assert.True(Call(request, s => s.AddToWishList("W-001", 1)).IsSuccess);
                Assert.True(new CartHelper(Cart.DefaultName).IsEmpty);
                Assert.Equal(2m, new CartHelper(CartHelper.WishListName).LineItems.Single(l => l.CatalogEntryId == "W-001").Quantity);
            }
        }

        [Fact]
        public void AddToCartTakesOnlyAvailableProductsUpToTheMaximum()
        {
            SiteHost.Run(AddToCartTakesOnlyAvailableProductsUpToTheMaximumInSite);
        }

        private static void AddToCartTakesOnlyAvailableProductsUpToTheMaximumInSite()
        {
            using (var request = new RequestContext())
            {
                // W-006, W-005 and the unknown code NO-SUCH never reach the cart. Only W-001 ends
                // up as a line.
                Call(request, s => s.AddToCart("W-006", 1));
                Call(request, s => s.AddToCart("W-005", 1));
                Call(request, s => s.AddToCart("NO-SUCH", 1));
                Call(request, s => s.AddToCart("W-001", 2));
                // Adding 11 to the 2 already in the cart would make 13, which is refused. Adding
                // 10 makes 12, which is allowed, so 12 is the most a line may hold.
                Call(request, s => s.AddToCart("W-001", 11));
                Call(request, s => s.AddToCart("W-001", 10));
                var line = new CartHelper(Cart.DefaultName).LineItems.Single();
                Assert.Equal("W-001", line.CatalogEntryId);
                Assert.Equal(12m, line.Quantity);

                // Adding a wish-listed product to the cart removes it from the wish list.
                Call(request, s => s.AddToWishList("W-004", 1));
                Call(request, s => s.AddToCart("W-004", 1));
                Assert.True(new CartHelper(CartHelper.WishListName).IsEmpty);
            }
        }

        [Fact]
        public void MiniCartShowsTheValidatedItemCountAndDiscountedSubtotal()
        {
            SiteHost.Run(MiniCartShowsTheValidatedItemCountAndDiscountedSubtotalInSite);
        }

        private static void MiniCartShowsTheValidatedItemCountAndDiscountedSubtotalInSite()
        {
            using (new RequestContext())
            {
                var cart = new CartHelper(Cart.DefaultName);
                cart.AddEntry(CatalogContext.Current.GetCatalogEntry("W-001"), 2);
                cart.AddEntry(CatalogContext.Current.GetCatalogEntry("W-002"), 20);

                var content = new MiniCartService().ObtainMiniCartContent();

                // 8 of W-002 are in stock; 2 x 19.50 + 8 x 42.00 less 10% on Bordeaux wines.
                Assert.Equal(10m, content.ItemCount);
                // The item count is 2 + 8 = 10. The prices come to 2 × 19.50 + 8 × 42.00 = 39.00 +
                // 336.00 = 375.00. Taking off 10% (37.50) gives 337.50, which is formatted in
                // pounds.
                Assert.Equal(337.50m, content.Subtotal);
                Assert.Equal("£337.50", content.FormattedSubtotal);
            }
        }

        [Fact]
        public void WishListLeavesOutProductsNoLongerSold()
        {
            SiteHost.Run(WishListLeavesOutProductsNoLongerSoldInSite);
        }

        private static void WishListLeavesOutProductsNoLongerSoldInSite()
        {
            using (new RequestContext())
            {
                var wishList = new CartHelper(CartHelper.WishListName);
                wishList.AddEntry(CatalogContext.Current.GetCatalogEntry("W-006"), 1);
                wishList.AddEntry(CatalogContext.Current.GetCatalogEntry("W-004"), 1);
                var service = new WishListService();

                // W-006 is dropped from the wish list, so W-004 is the only item left. It has no
                // discount, so the discount price is empty and there is no saving text.
                var item = Assert.Single(service.GetWishListProducts("en").Items);
                Assert.Equal("W-004", item.Code);
                Assert.Equal(string.Empty, item.DiscountPrice);
                Assert.Null(item.SaveInformation);
            }
        }

        /// <summary>Calls a cart operation as WCF does (a service per call) with the session's anti-forgery token.</summary>
        private static ResultMessage Call(RequestContext request, Func<CartService, ResultMessage> operation)
        {
            // A token is created only if the session has none. Repeated calls then reuse the
            // session's current token, including a token renewed by an earlier call.
            if (string.IsNullOrEmpty(AntiForgeryHelper.Instance.CurrentTokenKey)) AntiForgeryHelper.Instance.GenerateTokenKey();
            request.SetCookie("tokenKey", AntiForgeryHelper.Instance.CurrentTokenKey);
            // A new CartService is created for each operation, so no service state carries over
            // between calls.
            return operation(new CartService());
        }
    }
}
