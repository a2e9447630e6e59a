namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    public partial class Listing
    {
        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.FacetedBrowsing ProductSearchFilter;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.Newsletter Newsletter;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.BreadCrumbs BreadCrumbs;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.SearchResultsModule searchResultControl;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.RecentlyViewedModule recentView;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.RecentReviews recentReviewList;
    }
}
