namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile
{
    public partial class MySettings
    {
        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MySettings.AccountDetails AccountDetailsControl;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MySettings.ProfileDetails ProfileDetailsControl;

        protected global::System.Web.UI.WebControls.LinkButton SaveCommand;

        protected global::System.Web.UI.WebControls.LinkButton CancelCommand;
    }
}
