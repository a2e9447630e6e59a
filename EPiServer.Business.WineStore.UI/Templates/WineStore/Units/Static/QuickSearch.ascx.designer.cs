namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class QuickSearch
    {
        protected global::System.Web.UI.WebControls.Panel SearchPanel;

        protected global::System.Web.UI.WebControls.DropDownList PopularSearches;

        protected global::System.Web.UI.WebControls.TextBox SearchText;

        protected global::System.Web.UI.WebControls.Button SearchSubmitButton;
    }
}
