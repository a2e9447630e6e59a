namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class CurrencyPicker
    {
        protected global::System.Web.UI.WebControls.DropDownList currencySelect;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hashTag;
    }
}
