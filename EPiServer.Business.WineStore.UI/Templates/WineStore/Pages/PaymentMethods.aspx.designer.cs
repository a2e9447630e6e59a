namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    public partial class PaymentMethods
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.PaymentMethodList PaymentMethodList;
    }
}
