/*
 * WCF contract for a product compare list, with three JSON POST operations that each take only a
 * product code and answer with a ResultMessage.
 */
namespace EPiServer.Business.WineStore.Services
{
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using EPiServer.Business.Commerce.Services;
    using EPiServer.Business.WineStore.Objects;

    [ServiceContract]
    public interface ICompareProductService
    {
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        ResultMessage AddToCompareList(string productCode);

        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        ResultMessage RemoveFromCompareList(string productCode);

        /// <summary>
        /// SearchProductService's default constructors bind CompareProductService.IsInCompareList,
        /// and the IsSuccess of its ResultMessage becomes ProductOverview.IsInCompareList.
        /// </summary>
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        ResultMessage IsInCompareList(string productCode);
    }
}
