// Stand-in for the commerce host library (Mediachase.Commerce.Marketing): marketing context and promotion evaluation inputs/results.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Marketing.Objects;
using Mediachase.Commerce.Orders;

namespace Mediachase.Commerce.Marketing
{
    public class MarketingContext
    {
        public static class ContextConstants
        {
            /// <summary>Key of the coupon code list (List&lt;string&gt;) in MarketingProfileContext.</summary>
            public const string Coupons = "Coupons";
        }

        private static readonly object ItemKey = new object();
        private static readonly MarketingContext NoRequestInstance = new MarketingContext();

        /// <summary>The current request's marketing context (one for the process outside a request).</summary>
        public static MarketingContext Current
        {
            get
            {
                var context = HttpContext.Current;
                if (context == null) return NoRequestInstance;
                var instance = context.Items[ItemKey] as MarketingContext;
                if (instance == null)
                {
                    instance = new MarketingContext();
                    context.Items[ItemKey] = instance;
                }
                return instance;
            }
        }

        public MarketingContext()
        {
            MarketingProfileContext = new Dictionary<string, object>();
        }

        public Dictionary<string, object> MarketingProfileContext { get; private set; }

        /// <summary>The coupon codes entered in this context (the Coupons value of the profile context).</summary>
        internal string[] Coupons
        {
            get
            {
                object value;
                var coupons = MarketingProfileContext.TryGetValue(ContextConstants.Coupons, out value) ? value as IEnumerable<string> : null;
                return coupons == null ? new string[0] : coupons.Where(c => !string.IsNullOrEmpty(c)).Select(c => c.Trim()).ToArray();
            }
        }
    }

    /// <summary>Supplies project-specific data of a catalog entry to a promotion entry.</summary>
    public interface IPromotionEntryPopulate
    {
        void Populate(ref PromotionEntry entry, object val);
    }

    /// <summary>
    /// The host's populate step: fills what the promotion entry lacks (entry code, node codes, catalog
    /// names) from the catalog entry given as an Entry, a LineItem or an entry code.
    /// </summary>
    public class PromotionEntryPopulate : IPromotionEntryPopulate
    {
        public void Populate(ref PromotionEntry entry, object val)
        {
            if (entry == null) throw new ArgumentNullException("entry");
            var catalogEntry = val as Entry;
            var lineItem = val as LineItem;
            var code = catalogEntry != null ? catalogEntry.ID : lineItem != null ? lineItem.CatalogEntryId : val as string;
            var store = CatalogStore.Current;
            var record = store.FindEntry(code ?? entry.CatalogEntryCode);
            if (record == null) return;
            if (string.IsNullOrEmpty(entry.CatalogEntryCode)) entry.CatalogEntryCode = record.Code;
            if (string.IsNullOrEmpty(entry.CatalogNodeCodes)) entry.CatalogNodeCodes = string.Join(";", record.NodeCodes.ToArray());
            if (string.IsNullOrEmpty(entry.CatalogNames))
            {
                var catalog = store.FindCatalog(record.CatalogId);
                entry.CatalogNames = catalog == null ? string.Empty : catalog.Name;
            }
        }
    }

    public class PromotionEntry
    {
        public PromotionEntry(string catalogNames, string catalogNodeCodes, string catalogEntryCode, decimal cost)
        {
            CatalogNames = catalogNames;
            CatalogNodeCodes = catalogNodeCodes;
            CatalogEntryCode = catalogEntryCode;
            CostPerEntry = cost;
        }

        /// <summary>Names of the entry's catalogs, joined with ';'.</summary>
        public string CatalogNames { get; set; }
        /// <summary>Codes of the entry's nodes, joined with ';'.</summary>
        public string CatalogNodeCodes { get; set; }
        public string CatalogEntryCode { get; set; }
        public decimal CostPerEntry { get; set; }
        public decimal Quantity { get; set; }
    }

    public class PromotionEntriesSet
    {
        public PromotionEntriesSet()
        {
            Entries = new List<PromotionEntry>();
        }

        public List<PromotionEntry> Entries { get; private set; }
    }

    public class PromotionFilter
    {
        public bool IgnoreConditions { get; set; }
        public bool IgnorePolicy { get; set; }
        public bool IgnoreSegments { get; set; }
        public bool IncludeCoupons { get; set; }
        public bool IncludeInactive { get; set; }
    }

    public class PromotionResult
    {
        public PromotionResult()
        {
            PromotionRecords = new List<PromotionItemRecord>();
        }

        public List<PromotionItemRecord> PromotionRecords { get; private set; }
    }

    public class PromotionContext
    {
        public PromotionContext()
        {
            PromotionResult = new PromotionResult();
        }

        /// <summary>Group of promotions to evaluate (the Key of PromotionGroup.GetPromotionGroup).</summary>
        public string TargetGroup { get; set; }
        public PromotionEntriesSet SourceEntriesSet { get; set; }
        public PromotionEntriesSet TargetEntriesSet { get; set; }
        public PromotionResult PromotionResult { get; private set; }
    }

    /// <summary>Promotion groups: which part of an order a promotion applies to.</summary>
    public class PromotionGroup
    {
        public enum PromotionGroupKey
        {
            Catalog
        }

        /// <summary>The group's key (the value promotions and PromotionContext.TargetGroup use) and display name.</summary>
        public static KeyValuePair<string, string> GetPromotionGroup(PromotionGroupKey key)
        {
            var name = key.ToString();
            return new KeyValuePair<string, string>(name, name);
        }
    }
}
