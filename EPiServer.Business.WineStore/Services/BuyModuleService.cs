using System.ServiceModel.Activation;

namespace EPiServer.Business.WineStore.Services
{
  using System.ServiceModel;
  using EPiServer.Business.WineStore.Controllers;
  using EPiServer.Business.WineStore.Objects;

  /// <summary>
  /// The buy module service interface implementations.
  /// </summary>
  [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
  public class BuyModuleService : ServiceBase, IBuyModuleService
  {
    #region IBuyModuleService Members

    /// <summary>
    /// Gets the buy module information.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    /// <param name="languageCode">The language code.</param>
    /// <returns></returns>
    public BuyModuleItemResult GetBuyModuleInformation(string productCode, string languageCode)
    {
      // A new controller is made per call, so no state is kept between requests. ASP.NET
      // compatibility is allowed, not required.
      return new BuyModuleController().GetBuyModuleInformation(productCode, languageCode);
    }

    #endregion
  }
}
