/*
 * WCF JSON contract returning company orders, with startingRecord and recordsToRetrieve ints read
 * by name from a wrapped POST body.
 */
namespace EPiServer.Business.WineStore.Services
{
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using EPiServer.Business.Commerce.Services;
    using EPiServer.Business.WineStore.Objects;

    [ServiceContract]
    public interface ICompanyOrderService
    {
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        CompanyOrderResult GetCompanyOrders(int startingRecord, int recordsToRetrieve);
    }
}
