namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    public partial class Login
    {
        protected global::System.Web.UI.WebControls.TextBox txtUserName;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.Label lbloginFailedMessage;

        protected global::System.Web.UI.WebControls.Button LoginButton;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.ConnectWithFacebook connectWithFacebook;
    }
}
