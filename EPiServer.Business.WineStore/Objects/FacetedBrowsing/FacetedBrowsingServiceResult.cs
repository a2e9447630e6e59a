/*
 * Reply types for faceted browsing. They carry a success flag and a message, the filters currently
 * selected, and facets grouped by name, where each item has a key and a count.
 */
using System.Collections.Generic;

namespace EPiServer.Business.WineStore.Objects.FacetedBrowsing
{
    public class FacetedBrowsingServiceResult : IMessage
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public IEnumerable<FilterItem> SelectedFilters { get; set; }
        public IEnumerable<FilterGroup> Facets { get; set; }
    }

    public class FilterGroup
    {
        public string GroupName { get; set; }
        public IEnumerable<FilterItem> Items { get; set; }
    }

    public class FilterItem
    {
        /// <summary>
        /// Each item repeats its group's name and key, so items in SelectedFilters can be read
        /// without their FilterGroup.
        /// </summary>
        public string GroupName { get; set; }
        public string GroupKey { get; set; }
        public string Name { get; set; }
        public string Key { get; set; }
        public int Count { get; set; }
    }
}
