namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class HeaderCommands
    {
        protected global::System.Web.UI.WebControls.LoginView LoginViewControl;

        protected LanguagePicker languagePicker;

        protected CurrencyPicker currencyPicker;
    }
}
