/*
 * Returns one page of the company's orders, passing the paging arguments straight to
 * CompanyOrderController without an anti-forgery check.
 */
using System.ServiceModel.Activation;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class CompanyOrderService : ServiceBase, ICompanyOrderService
    {
        public CompanyOrderResult GetCompanyOrders(int startingRecord, int recordsToRetrieve)
        {
            return new CompanyOrderController().GetCompanyOrders(startingRecord, recordsToRetrieve);
        }
    }
}
