// Stand-in for the commerce host library (Mediachase.Search, .Extensions): search results, facets, filters, sort, index manager and catalog entry criteria.
using System;
using System.Collections.Specialized;
using System.Globalization;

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

    /// <summary>A configured filter on one index field.</summary>
    public class SearchFilter
    {
        public string field;
    }

    public class SimpleValue
    {
        public string key;
    }

    public class RangeValue
    {
        public string key;
    }

    public class PriceRangeValue
    {
        public string key;
    }

    /// <summary>Sort order of a search; a null field sorts by relevance.</summary>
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

        public void BuildIndex(bool rebuild)
        {
            throw new NotImplementedException();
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
        public int RecordsToRetrieve { get; set; }

        /// <summary>Key identifying these criteria (phrase, catalogs, outlines, sort, paging).</summary>
        public string CacheKey
        {
            get
            {
                return string.Join("|",
                    SearchPhrase ?? string.Empty,
                    Join(CatalogNames),
                    Join(Outlines),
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
