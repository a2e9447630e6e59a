/*
 * Exposes wish-list reads and line-item removal as a WCF service, handing each call to a new
 * WishListController built for the requested language.
 */
using System.ServiceModel.Activation;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Services
{
    /// <summary>
    /// Lets the service run whether or not ASP.NET compatibility mode is enabled.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class WishListService : ServiceBase, IWishListService
    {
        public WishListResult GetWishListProducts(string languageCode)
        {
            // The service keeps no state between calls.
            return new WishListController(languageCode).WishListProducts;
        }

        public WishListResult RemoveProduct(int lineItemId, string languageCode)
        {
            return new WishListController(languageCode).RemoveFromWishList(lineItemId);
        }
    }
}
