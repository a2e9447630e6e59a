namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.CompanyPage
{
    public partial class CompanyDetails
    {
        protected global::System.Web.UI.WebControls.Button EditButton;
    }
}
