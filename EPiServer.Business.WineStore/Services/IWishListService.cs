using System.ServiceModel;
using System.ServiceModel.Web;
using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Services
{
    /// <summary>
    /// WishList service interface and Message contract
    /// </summary>
    [ServiceContract]
    public interface IWishListService
    {
        /// <summary>
        /// Gets the products of wishlist.
        /// </summary>
        /// <param name="languageCode">Language code.</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WishListResult GetWishListProducts(string languageCode);

        /// <summary>
        /// Remove an item from wishlist, by line item id.
        /// </summary>
        /// <param name="lineItemId">The line item id</param>
        /// <param name="languageCode">Language code</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        WishListResult RemoveProduct(int lineItemId, string languageCode);
    }
}
