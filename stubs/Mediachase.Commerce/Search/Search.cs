// Stand-in for the commerce host library (Mediachase.Search, .Extensions): search results, facets, filters, sort, index manager and catalog entry criteria.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;

namespace Mediachase.Search
{
    public interface ISearchFacet
    {
        int Count { get; }
        ISearchFacetGroup Group { get; }
        string Key { get; }
        string Name { get; }
    }

    public interface ISearchFacetGroup
    {
        ISearchFacet[] Facets { get; }
        string FieldName { get; }
        string Name { get; }
    }

    public interface ISearchResults
    {
        ISearchFacetGroup[] FacetGroups { get; }
    }

    public class Facet : ISearchFacet
    {
        public Facet(ISearchFacetGroup group, string key, string name, int count)
        {
            Group = group;
            Key = key;
            Name = name;
            Count = count;
        }

        public int Count { get; set; }
        public ISearchFacetGroup Group { get; }
        public string Key { get; }
        public string Name { get; }
    }

    [Serializable]
    public class FacetGroup : ISearchFacetGroup
    {
        public FacetGroup(string fieldName, string name)
        {
            FieldName = fieldName;
            Name = name;
        }

        public ISearchFacet[] Facets { get; set; } = new ISearchFacet[0];
        public string FieldName { get; }
        public string Name { get; }
    }

    /// <summary>
    /// A configured filter (facet group) on one index field; its values are simple values, numeric
    /// ranges or price ranges, or, when none are configured, every value found in the results.
    /// </summary>
    public class SearchFilter
    {
        public string field;
        internal string Name;
        internal readonly List<SimpleValue> SimpleValues = new List<SimpleValue>();
        internal readonly List<RangeValue> RangeValues = new List<RangeValue>();
        internal readonly List<PriceRangeValue> PriceRangeValues = new List<PriceRangeValue>();

        internal bool HasConfiguredValues
        {
            get { return SimpleValues.Count > 0 || RangeValues.Count > 0 || PriceRangeValues.Count > 0; }
        }
    }

    /// <summary>A value of a filter: the field holds the key (case-insensitive).</summary>
    public class SimpleValue
    {
        public string key;
        internal string Name;
    }

    /// <summary>A numeric range of a filter: Lower &lt;= value &lt; Upper; a null bound is open.</summary>
    public class RangeValue
    {
        public string key;
        internal string Name;
        internal decimal? Lower;
        internal decimal? Upper;
    }

    /// <summary>A price range of a filter in one currency: Lower &lt;= price &lt; Upper; a null bound is open.</summary>
    public class PriceRangeValue
    {
        public string key;
        internal string Name;
        internal string Currency;
        internal decimal? Lower;
        internal decimal? Upper;
    }

    /// <summary>One selected value of a filter (exactly one of the three values is set).</summary>
    internal sealed class FilterSelection
    {
        public SearchFilter Filter;
        public SimpleValue SimpleValue;
        public RangeValue RangeValue;
        public PriceRangeValue PriceRangeValue;
        public string ValueName;

        public string Key
        {
            get { return PriceRangeValue != null ? PriceRangeValue.key : RangeValue != null ? RangeValue.key : SimpleValue.key; }
        }
    }

    /// <summary>
    /// Sort order of a search: a null or empty field sorts by relevance (then name); "name", "code" and
    /// "price" sort by those, any other field by its first index value; always ascending.
    /// </summary>
    public class SearchSort
    {
        public SearchSort(string field)
        {
            Field = field;
        }

        public string Field { get; }
    }

    [Serializable]
    public class SearchException : Exception
    {
        public SearchException()
        {
        }

        public SearchException(string message) : base(message)
        {
        }

        public SearchException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class SearchManager
    {
        public SearchManager(string applicationName)
        {
            ApplicationName = applicationName;
        }

        public string ApplicationName { get; }

        /// <summary>
        /// Builds the index of the catalog entries: all of it when <paramref name="rebuild"/> is set,
        /// otherwise only when there is none yet or the catalog data changed since it was built.
        /// </summary>
        public void BuildIndex(bool rebuild)
        {
            SearchIndex.Build(rebuild);
        }
    }
}

namespace Mediachase.Search.Extensions
{
    public class CatalogEntrySearchCriteria
    {
        public static SearchSort DefaultSortOrder { get; } = new SearchSort(null);

        public string SearchPhrase { get; set; }
        public StringCollection CatalogNames { get; } = new StringCollection();
        public StringCollection Outlines { get; set; } = new StringCollection();
        public SearchSort Sort { get; set; }
        public int StartingRecord { get; set; }
        /// <summary>Number of entries to return; zero or less returns all from the starting record.</summary>
        public int RecordsToRetrieve { get; set; }

        /// <summary>The selected filter values; an entry must match all of them.</summary>
        internal List<FilterSelection> Filters { get; } = new List<FilterSelection>();

        /// <summary>The currency of the price ranges; null for the visitor's currency.</summary>
        internal string Currency { get; set; }

        /// <summary>Key identifying these criteria (phrase, catalogs, outlines, filters, currency, sort, paging).</summary>
        public string CacheKey
        {
            get
            {
                return string.Join("|",
                    SearchPhrase ?? string.Empty,
                    Join(CatalogNames),
                    Join(Outlines),
                    string.Join(",", Filters.Select(f => f.Filter.field + "=" + f.Key)),
                    Currency ?? string.Empty,
                    Sort == null ? string.Empty : Sort.Field ?? string.Empty,
                    StartingRecord.ToString(CultureInfo.InvariantCulture),
                    RecordsToRetrieve.ToString(CultureInfo.InvariantCulture));
            }
        }

        private static string Join(StringCollection values)
        {
            if (values == null)
            {
                return string.Empty;
            }
            var array = new string[values.Count];
            values.CopyTo(array, 0);
            return string.Join(",", array);
        }
    }
}
