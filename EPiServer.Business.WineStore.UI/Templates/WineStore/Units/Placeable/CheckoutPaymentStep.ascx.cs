namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Payment step of the personal checkout. The checkout script shows the costs (GetPaymentCost)
    /// and the payment methods come from the PaymentMethods page, whose PaymentMethodList places
    /// the order. The form cannot post back to the checkout page itself, because that page
    /// clears the cart's addresses on every request.
    /// </summary>
    public partial class CheckoutPaymentStep : CheckoutControlBase
    {
        protected string PaymentMethodsUrl
        {
            get
            {
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Pages/PaymentMethods.aspx");
            }
        }
    }
}
