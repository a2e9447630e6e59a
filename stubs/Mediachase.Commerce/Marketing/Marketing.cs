// Stand-in for the commerce host library (Mediachase.Commerce.Marketing): marketing context and promotion evaluation inputs/results.
using System;
using System.Collections.Generic;
using Mediachase.Commerce.Marketing.Objects;

namespace Mediachase.Commerce.Marketing
{
    public class MarketingContext
    {
        public static class ContextConstants
        {
            /// <summary>Key of the coupon code list (List&lt;string&gt;) in MarketingProfileContext.</summary>
            public const string Coupons = "Coupons";
        }

        /// <summary>The current request's marketing context.</summary>
        public static MarketingContext Current
        {
            get { throw new NotImplementedException(); }
        }

        public MarketingContext()
        {
            MarketingProfileContext = new Dictionary<string, object>();
        }

        public Dictionary<string, object> MarketingProfileContext { get; private set; }
    }

    /// <summary>Supplies project-specific data of a catalog entry to a promotion entry.</summary>
    public interface IPromotionEntryPopulate
    {
        void Populate(ref PromotionEntry entry, object val);
    }

    /// <summary>The host's populate step: copies the catalog entry's attributes into the promotion entry.</summary>
    public class PromotionEntryPopulate : IPromotionEntryPopulate
    {
        public void Populate(ref PromotionEntry entry, object val)
        {
            throw new NotImplementedException();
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
