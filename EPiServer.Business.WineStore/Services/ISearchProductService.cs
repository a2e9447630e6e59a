using System.ServiceModel;
using System.ServiceModel.Web;
using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Services
{
    /// <summary>
    /// Search product service interface and Message contract
    /// </summary>
    [ServiceContract]
    public interface ISearchProductService
    {
        /// <summary>
        /// Search products
        /// </summary>
        /// <param name="catalogNodeCode">Catalog code</param>
        /// <param name="startingRecord">Starting record page the products will be retrieved</param>
        /// <param name="recordsToRetrieve">The number of products to retrieve</param>
        /// <param name="languageCode">Language code</param>
        /// <param name="mappedFilters">The filter selected by customer.</param>
        /// <returns>ProductOverviewResult object</returns>
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        ProductOverviewResult SearchProducts(string catalogNodeCode, int startingRecord, int recordsToRetrieve, string languageCode, string mappedFilters);

        /// <summary>
        /// Search products by keyword
        /// </summary>
        /// <param name="startingRecord">Starting record page the products will be retrieved</param>
        /// <param name="recordsToRetrieve">The number of products to retrieve</param>
        /// <param name="languageCode">Language code</param>
        /// <param name="keyword">Keyword.</param>
        /// <returns>ProductOverviewResult ojbect</returns>
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        ProductOverviewResult SearchProductsByKeyword(int startingRecord, int recordsToRetrieve, string languageCode, string keyword);
    }
}
