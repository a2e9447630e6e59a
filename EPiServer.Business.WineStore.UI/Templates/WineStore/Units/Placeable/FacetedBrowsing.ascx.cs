using System;
using EPiServer.Business.WineStore.Objects.FacetedBrowsing;
using EPiServer.Business.WineStore.Services;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Facets of a catalog node: the filters already selected, with links that remove them, and the
    /// facet groups, with links that select a filter through the query string.
    /// </summary>
    /// <remarks>
    /// The rows of FacetGroupList are FilterGroup items; each row holds a nested list bound to its
    /// Items (FilterItem), as SelectedFilterList is. The links use GetFilterUrl and GetRemoveFilterUrl.
    /// </remarks>
    public partial class FacetedBrowsing : ControlBase
    {
        /// <summary>
        /// Gets or sets the code of the catalog node whose facets are shown.
        /// </summary>
        public string CatalogNodeCode { get; set; }

        /// <summary>
        /// Gets or sets how long, in minutes, the facets are cached.
        /// </summary>
        public int CacheTimeout { get; set; }

        /// <summary>
        /// Bound in PreRender, which a hidden control skips, after the page has set the properties.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            FacetedBrowsingServiceResult result = new FacetedBrowsingService().ListAll(CatalogNodeCode, CacheTimeout);

            SelectedFilterList.DataSource = result.SelectedFilters;
            SelectedFilterList.DataBind();
            FacetGroupList.DataSource = result.Facets;
            FacetGroupList.DataBind();

            base.OnPreRender(e);
        }

        /// <summary>
        /// Gets the current URL with the filter item's value selected for its group.
        /// </summary>
        protected string GetFilterUrl(object filterItem)
        {
            var filter = (FilterItem)filterItem;
            return GetUrl(filter.GroupKey, filter.Key);
        }

        /// <summary>
        /// Gets the current URL without the filter item's group.
        /// </summary>
        protected string GetRemoveFilterUrl(object filterItem)
        {
            return GetUrl(((FilterItem)filterItem).GroupKey, null);
        }

        private string GetUrl(string groupKey, string value)
        {
            // Built from the raw URL, because the service adds the node code to the request's query
            // string.
            var url = new UrlBuilder(Request.RawUrl);
            if (value == null)
            {
                url.QueryCollection.Remove(groupKey);
            }
            else
            {
                url.QueryCollection[groupKey] = value;
            }

            return url.ToString();
        }
    }
}
