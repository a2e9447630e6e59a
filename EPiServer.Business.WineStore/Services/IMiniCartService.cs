/*
 * WCF JSON contract with one parameterless GET operation that returns MiniCartContent, so it can
 * be fetched by a plain URL request.
 */
namespace EPiServer.Business.WineStore.Services
{
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using EPiServer.Business.Commerce.Services;
    using EPiServer.Business.WineStore.Objects;

    [ServiceContract]
    public interface IMiniCartService
    {
        [WebInvoke(Method = "GET", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        MiniCartContent ObtainMiniCartContent();
    }
}
