using System.ServiceModel.Activation;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class WishListService : ServiceBase, IWishListService
    {
        public WishListResult GetWishListProducts(string languageCode)
        {
            var controller = new WishListController(languageCode);
            return controller.WishListProducts;
        }

        public WishListResult RemoveProduct(int lineItemId, string languageCode)
        {
            var controller = new WishListController(languageCode);
            return controller.RemoveFromWishList(lineItemId);
        }
    }
}
