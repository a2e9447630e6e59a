/*
 * A thin WCF endpoint for faceted browsing. Each call creates a new FacetedBrowsingController and
 * returns its result unchanged, passing the catalog node code, the cache timeout and, for List,
 * the mapped filter string.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects.FacetedBrowsing;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class FacetedBrowsingService : ServiceBase, IFacetedBrowsingService
    {
        public FacetedBrowsingServiceResult ListAll(string catalogNodeCode, int cacheTimeout)
        {
            return new FacetedBrowsingController().ListAll(catalogNodeCode, cacheTimeout);
        }

        public FacetedBrowsingServiceResult List(string mappedFilters, string catalogNodeCode, int cacheTimeout)
        {
            return new FacetedBrowsingController().List(mappedFilters, catalogNodeCode, cacheTimeout);
        }
    }
}
