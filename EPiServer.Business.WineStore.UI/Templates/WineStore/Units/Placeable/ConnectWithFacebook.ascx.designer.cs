namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class ConnectWithFacebook
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl connectWithFacebook;

        protected global::System.Web.UI.WebControls.HiddenField hidConnectData;
    }
}
