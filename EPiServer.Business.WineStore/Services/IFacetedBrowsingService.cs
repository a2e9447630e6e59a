/*
 * WCF contract for faceted catalog browsing over JSON POST, with both operations returning a
 * FacetedBrowsingServiceResult. ListAll takes a catalog node code and an int cache timeout. List
 * also takes mappedFilters, a string, ahead of those two.
 */
namespace EPiServer.Business.WineStore.Services
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using EPiServer.Business.Commerce.Services;
    using EPiServer.Business.WineStore.Objects.FacetedBrowsing;

    [ServiceContract]
    public interface IFacetedBrowsingService
    {
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        FacetedBrowsingServiceResult ListAll(string catalogNodeCode, int cacheTimeout);

        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        FacetedBrowsingServiceResult List(string mappedFilters, string catalogNodeCode, int cacheTimeout);
    }
}
