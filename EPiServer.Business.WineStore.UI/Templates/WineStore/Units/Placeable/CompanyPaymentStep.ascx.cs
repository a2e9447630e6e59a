using Mediachase.Commerce.Website;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Payment step of the company checkout. The checkout script shows the summary per shipment
    /// (GetPaymentStepInformation in this language) and the payment methods come from the
    /// PaymentMethods page, as in the personal checkout; company-only methods such as credit on
    /// account are offered there to company accounts.
    /// </summary>
    public partial class CompanyPaymentStep : CheckoutControlBase
    {
        protected string PaymentMethodsUrl
        {
            get
            {
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Pages/PaymentMethods.aspx");
            }
        }

        /// <summary>
        /// The language the shipping methods are looked up in, as when they were chosen.
        /// </summary>
        protected string LanguageCode
        {
            get
            {
                return SiteContext.Current.LanguageName;
            }
        }
    }
}
