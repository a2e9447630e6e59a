namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    public partial class CreateAccount
    {
        protected global::System.Web.UI.WebControls.CreateUserWizard CreateUserForm;

        protected global::System.Web.UI.WebControls.CreateUserWizardStep CreateUserWizardStep1;

        protected global::System.Web.UI.WebControls.CompleteWizardStep CompleteWizardStep1;
    }
}
