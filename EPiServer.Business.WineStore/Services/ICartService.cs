/*
 * WCF contract for putting products into the cart or the wish list through JSON POST calls. Each
 * call takes a product code and an int quantity in a wrapped body and answers with a
 * ResultMessage.
 */
namespace EPiServer.Business.WineStore.Services
{
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using EPiServer.Business.Commerce.Services;
    using EPiServer.Business.WineStore.Objects;

    [ServiceContract]
    public interface ICartService
    {
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        ResultMessage AddToCart(string productCode, int quantity);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        ResultMessage AddToWishList(string productCode, int quantity);
    }
}
