namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class LanguagePicker
    {
        protected global::System.Web.UI.WebControls.DropDownList languageList;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hashTag;
    }
}
