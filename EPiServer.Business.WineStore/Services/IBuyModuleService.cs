/*
 * WCF JSON contract with one POST operation that returns a BuyModuleItemResult for a product code
 * and a language code, both read by name from a wrapped JSON body.
 */
namespace EPiServer.Business.WineStore.Services
{
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using EPiServer.Business.Commerce.Services;
    using EPiServer.Business.WineStore.Objects;

    [ServiceContract]
    public interface IBuyModuleService
    {
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        BuyModuleItemResult GetBuyModuleInformation(string productCode, string languageCode);
    }
}
