namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.CompanyPage
{
    public partial class EditCompanyAccount
    {
        protected global::System.Web.UI.WebControls.TextBox CompanyNameText;

        protected global::System.Web.UI.WebControls.TextBox BusinessCategoryText;

        protected global::System.Web.UI.WebControls.Literal ErrorMessage;

        protected global::System.Web.UI.WebControls.Button SaveButton;

        protected global::System.Web.UI.WebControls.Button CancelButton;
    }
}
