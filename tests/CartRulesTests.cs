using System;
using System.IO;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Services;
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

                var noCode = service.AddToCart("", 1);
                Assert.False(noCode.IsSuccess);
                Assert.Equal("No product code was given.", noCode.Message);

                var noQuantity = service.AddToWishList("WINE-1", 0);
                Assert.False(noQuantity.IsSuccess);
                Assert.Equal(Core.LanguageManager.Instance.Translate("/WineStore/Service/NoProductQuantity"), noQuantity.Message);
                Assert.DoesNotContain("Missing text", noQuantity.Message);
            }
        }

        [Fact]
        public void CartControllerRejectsAnEmptyCodeAndANonPositiveQuantity()
        {
            SiteHost.Run(CartControllerRejectsAnEmptyCodeAndANonPositiveQuantityInSite);
        }

        private static void CartControllerRejectsAnEmptyCodeAndANonPositiveQuantityInSite()
        {
            using (new RequestContext())
            {
                var controller = new CartController();
                Assert.Throws<ArgumentNullException>(() => controller.AddToCart(null, 1));
                Assert.Throws<InvalidDataException>(() => controller.AddToCart("WINE-1", -1));
                Assert.Throws<InvalidDataException>(() => controller.AddToWishList("WINE-1", 0));
            }
        }
    }
}
