namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile
{
    public partial class MemberAccount
    {
        protected global::System.Web.UI.WebControls.TextBox FirstNameText;

        protected global::System.Web.UI.WebControls.TextBox LastNameText;

        protected global::System.Web.UI.WebControls.TextBox EmailText;

        protected global::System.Web.UI.WebControls.Panel PasswordPanel;

        protected global::System.Web.UI.WebControls.TextBox PasswordText;

        protected global::System.Web.UI.WebControls.Literal ErrorMessage;

        protected global::System.Web.UI.WebControls.Button SaveButton;
    }
}
