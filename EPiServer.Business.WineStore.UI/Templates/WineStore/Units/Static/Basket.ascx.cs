using EPiServer.Business.WineStore.Helpers;

using Mediachase.Commerce.Marketing;
namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    /// <summary>
    /// Class that represents the Basket control.
    /// </summary>
    public partial class Basket : ControlBase
    {
        #region Protected Properties

        /// <summary>
        /// Gets the mini cart web service URL.
        /// </summary>
        /// <value>The mini cart web service URL.</value>
        protected string MiniCartWSUrl { get { return UriSupport.ResolveUrlBySettings("~/Services/MiniCartService.svc/"); } }

        /// <summary>
        /// Gets the shopping cart URL.
        /// </summary>
        /// <value>The shopping cart URL.</value>
        protected string ShoppingCartUrl { get { return GetPageLinkValueFromStartPage("ShoppingBasketPage"); } }

        /// <summary>
        /// Gets the check out URL.
        /// </summary>
        /// <value>The check out URL.</value>
        protected string CheckOutUrl
        {
            get
            {
                // Company accounts get the company checkout page link; all other visitors get the
                // standard checkout page link.
                return ProfileHelper.IsCompanyAccount ? GetPageLinkValueFromStartPage("CompanyCheckoutPage") : GetPageLinkValueFromStartPage("CheckoutPage");
            }
        }

        #endregion

    }
}
