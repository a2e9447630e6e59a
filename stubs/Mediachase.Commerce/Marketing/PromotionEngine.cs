// Stand-in for the commerce host library (Mediachase.Commerce.Marketing): the promotion data (App_Data/Promotions.xml) and its evaluation.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Mediachase.Commerce.Marketing.Dto;
using Mediachase.Commerce.Marketing.Objects;
using Mediachase.Commerce.Shared;

namespace Mediachase.Commerce.Marketing
{
    /// <summary>The campaigns and promotions of the site, read from App_Data/Promotions.xml (a PromotionDto as XML) and read again when it changes.</summary>
    internal static class PromotionStore
    {
        private const string RelativePath = "App_Data/Promotions.xml";
        private static readonly object Sync = new object();
        private static PromotionDto _current;
        private static DateTime _readWriteTime;

        /// <summary>The promotions; an empty set when the file is missing. Callers must not change it.</summary>
        public static PromotionDto Current
        {
            get
            {
                var path = HostState.MapPath(RelativePath);
                var writeTime = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
                lock (Sync)
                {
                    if (_current == null || writeTime != _readWriteTime)
                    {
                        var dto = new PromotionDto();
                        if (writeTime != DateTime.MinValue) dto.ReadXml(path, XmlReadMode.IgnoreSchema);
                        dto.AcceptChanges();
                        _current = dto;
                        _readWriteTime = writeTime;
                    }
                    return _current;
                }
            }
        }
    }

    /// <summary>
    /// Evaluates the promotions of a context's target group over its target entries. There are no
    /// customer segments or usage policies in the stand-in's data, so IgnoreSegments and IgnorePolicy
    /// change nothing; IgnoreConditions skips MinQuantity and MinOrderAmount; IncludeInactive also takes
    /// promotions that are inactive or outside their (or their campaign's) dates; IncludeCoupons takes
    /// coupon promotions whose code is among MarketingContext.Current's coupons.
    /// </summary>
    internal static class PromotionEngine
    {
        /// <summary>The group of order-level promotions (entry-level ones are PromotionGroupKey.Catalog's).</summary>
        public const string OrderGroup = "Order";

        public static void Evaluate(PromotionContext context, PromotionFilter filter)
        {
            if (context == null) throw new ArgumentNullException("context");
            filter = filter ?? new PromotionFilter();
            var set = context.TargetEntriesSet ?? context.SourceEntriesSet;
            var entries = set == null ? new List<PromotionEntry>() : set.Entries.Where(e => e != null).ToList();
            var coupons = filter.IncludeCoupons ? MarketingContext.Current.Coupons : new string[0];
            var now = FrameworkContext.Current.CurrentDateTime;

            // An entry's discounts together never exceed its amount.
            var left = entries.Distinct().ToDictionary(e => e, e => e.CostPerEntry * e.Quantity);

            var promotions = PromotionStore.Current.Promotion
                .Where(p => string.Equals(p.PromotionGroup, context.TargetGroup, StringComparison.OrdinalIgnoreCase))
                .OrderBy(p => p.Priority).ThenBy(p => p.PromotionId);
            foreach (var row in promotions)
            {
                if (!filter.IncludeInactive && !IsRunning(row, now)) continue;
                var coupon = row.CouponCode;
                if (!string.IsNullOrEmpty(coupon) && !coupons.Contains(coupon, StringComparer.OrdinalIgnoreCase)) continue;
                var item = new PromotionItem(row);
                var code = string.IsNullOrEmpty(coupon) ? row.Name : coupon;

                if (string.Equals(row.PromotionGroup, OrderGroup, StringComparison.OrdinalIgnoreCase))
                {
                    var subtotal = entries.Sum(e => e.CostPerEntry * e.Quantity);
                    if (!filter.IgnoreConditions && subtotal < MinOrderAmount(row)) continue;
                    var amount = Math.Min(subtotal, Math.Round(subtotal * row.Percentage / 100m, 2, MidpointRounding.AwayFromZero));
                    context.PromotionResult.PromotionRecords.Add(new PromotionItemRecord(item) { Amount = amount, DiscountCode = code });
                    continue;
                }

                foreach (var entry in left.Keys.ToArray())
                {
                    if (!Targets(row, entry)) continue;
                    if (!filter.IgnoreConditions && entry.Quantity < row.MinQuantity) continue;
                    var amount = Math.Round(entry.CostPerEntry * entry.Quantity * row.Percentage / 100m, 2, MidpointRounding.AwayFromZero);
                    amount = Math.Max(0m, Math.Min(amount, left[entry]));
                    left[entry] -= amount;
                    context.PromotionResult.PromotionRecords.Add(new PromotionItemRecord(item) { Entry = entry, Amount = amount, DiscountCode = code });
                }
            }
        }

        private static bool IsRunning(PromotionDto.PromotionRow row, DateTime now)
        {
            if (!row.IsActive || !Within(row.StartDate, row.EndDate, now)) return false;
            var campaign = row.CampaignRow;
            return campaign == null || (campaign.IsActive && Within(campaign.StartDate, campaign.EndDate, now));
        }

        /// <summary>Missing dates do not bound.</summary>
        private static bool Within(DateTime start, DateTime end, DateTime now)
        {
            return (start == DateTime.MinValue || start <= now) && (end == DateTime.MinValue || now <= end);
        }

        /// <summary>The entry is in the promotion's node (if any) and has its entry code (if any).</summary>
        private static bool Targets(PromotionDto.PromotionRow row, PromotionEntry entry)
        {
            var node = row.CatalogNodeCode;
            var code = row.CatalogEntryCode;
            if (!string.IsNullOrEmpty(code) && !string.Equals(code, entry.CatalogEntryCode, StringComparison.OrdinalIgnoreCase)) return false;
            if (string.IsNullOrEmpty(node)) return true;
            var nodes = (entry.CatalogNodeCodes ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            return nodes.Any(n => string.Equals(n.Trim(), node, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The promotion's minimum order amount in the visitor's currency.</summary>
        private static decimal MinOrderAmount(PromotionDto.PromotionRow row)
        {
            if (row.MinOrderAmount <= 0) return 0m;
            var currency = Website.SiteContext.Current.CurrencyCode;
            return CurrencyFormatter.ConvertCurrency(row.MinOrderAmount, row.Currency, ref currency);
        }
    }
}
