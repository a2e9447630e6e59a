// Stand-in for the commerce host library (Mediachase.Commerce.Orders.Search): order search parameters and options.
using System.Collections.Specialized;

namespace Mediachase.Commerce.Orders.Search
{
    public class OrderSearch
    {
        public OrderSearchOptions SearchOptions { get; set; }
        public OrderSearchParameters SearchParameters { get; set; }
    }

    public class OrderSearchOptions
    {
        public OrderSearchOptions()
        {
            Classes = new StringCollection();
        }

        /// <summary>The order meta classes to search, e.g. "PurchaseOrder".</summary>
        public StringCollection Classes { get; private set; }
        public int StartingRecord { get; set; }
        public int RecordsToRetrieve { get; set; }
        public bool CacheResults { get; set; }
    }

    public class OrderSearchParameters
    {
        /// <summary>A SQL where clause over the order group columns.</summary>
        public string SqlWhereClause { get; set; }
        public string OrderByClause { get; set; }
    }
}
