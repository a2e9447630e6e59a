namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class WineDetailTab
    {
        protected global::System.Web.UI.WebControls.Literal ReviewsTab;

        protected global::System.Web.UI.WebControls.Literal FeaturesInTab;

        protected global::System.Web.UI.WebControls.Literal AlsoLikeTab;

        protected RecentReviewsTab RecentReviewsTabControl;
    }
}
