/*
 * Works out, for one catalog entry, the customer-specific sale price and the names of the catalog
 * promotions it qualifies for, and copies a coupon code from a cookie into the marketing profile
 * context. The constructors take the collaborators for promotion group lookup, promotion
 * evaluation, pricing, catalog lookup and entry population. The parameterless constructor uses
 * private wrappers around the Mediachase classes. GetPromotionsName builds a one-entry promotion
 * set, evaluates it through the helper's promotion context, and maps each resulting record to a
 * display name in the requested language.
 */
using EPiServer.Business.Commerce;
using EPiServer.Business.Commerce.Marketing.Services;
using EPiServer.Business.WineStore.Services;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Common.Security;
using EPiServer.Common.Settings;
using Mediachase.Commerce;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Dto;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Marketing;
using Mediachase.Commerce.Marketing.Dto;
using Mediachase.Commerce.Marketing.Objects;
using Mediachase.Commerce.Security;
using Mediachase.Commerce.Website;
using System;
using System.Collections.Generic;
using System.Linq;
using IPromotionHelper = EPiServer.Business.WineStore.Services.IPromotionHelper;
using IPromotionGroup = EPiServer.Business.WineStore.Services.IPromotionGroup;

namespace EPiServer.Business.WineStore.Helpers
{
    public class PromotionHelper
    {
        private IPromotionGroup _promotionGroup;
        private IPromotionEntryPopulate _promotionPopulate;
        private IPromotionHelper _promotionHelper;
        private IStoreHelper _storeHelper;
        /// <summary>
        /// Resolves a catalog id to its catalog data, so each node's CatalogId can be turned into a
        /// catalog name.
        /// </summary>
        private Func<int, CatalogDto> _getCatalogDto;
        /// <summary>
        /// Maps a promotion record and a language code to a display name; the parameterless
        /// constructor points it at GetPromotionDisplayName.
        /// </summary>
        private Func<PromotionItemRecord, string, string> _getPromotionDisplayName;
        /// <summary>
        /// The request context is captured at construction and used only by GetCompanyDiscount to
        /// match and time-filter sale prices.
        /// </summary>
        private IUser _currentUser;
        private string _customerGroup;
        private string _currentCurrencyCode;
        private DateTime _dateTimeNow;

        /// <summary>
        /// Wires the default collaborators, then sets the display-name delegate and reads the
        /// current user, customer group, currency and time from the running site contexts, so a
        /// live request context is required.
        /// </summary>
        public PromotionHelper()
            : this(new PrivatePromotionGroup(), new PrivatePromotionHelper(), new DefaultStoreHelper(), CatalogContext.Current.GetCatalogDto, new PromotionEntryPopulate(), null)
        {
            this._getPromotionDisplayName = GetPromotionDisplayName;
            this._currentUser = DefaultSecurity.CurrentUser;
            // A visitor with no contact gets a null group, which matches no sale code.
            this._customerGroup = CustomerContext.Current.CurrentContact == null ? null : CustomerContext.Current.CurrentContact.CustomerGroup;
            this._currentCurrencyCode = SiteContext.Current.CurrencyCode;
            this._dateTimeNow = FrameworkContext.Current.CurrentDateTime;
        }

        /// <summary>
        /// Sets only the collaborators; the user, group, currency and time fields keep their
        /// defaults, so GetCompanyDiscount returns null on an instance built this way.
        /// </summary>
        public PromotionHelper(IPromotionGroup privatePromotionGroup, IPromotionHelper privatePromotionHelper, IStoreHelper privateStoreHelper, Func<int, CatalogDto> getCatalogObject, IPromotionEntryPopulate promotionEntryPopulate, Func<PromotionItemRecord, string, string> getPromotionDisplayName)
        {
            this._promotionGroup = privatePromotionGroup;
            this._promotionHelper = privatePromotionHelper;
            this._storeHelper = privateStoreHelper;
            this._getCatalogDto = getCatalogObject;
            this._promotionPopulate = promotionEntryPopulate;
            this._getPromotionDisplayName = getPromotionDisplayName;
        }

        /// <summary>
        /// Sets only the pricing context used by GetCompanyDiscount; the collaborators used by
        /// GetPromotionsName stay null.
        /// </summary>
        public PromotionHelper(IUser currentUser, string customerGroup, string currentCurrencyCode, DateTime dateTimeNow)
        {
            this._currentUser = currentUser;
            this._customerGroup = customerGroup;
            this._currentCurrencyCode = currentCurrencyCode;
            this._dateTimeNow = dateTimeNow;
        }

        /// <summary>
        /// Returns the cheapest customer-group or per-user sale price in the current currency, or
        /// null for a missing entry, a missing price list, no current user or no match.
        /// </summary>
        public virtual SalePrice GetCompanyDiscount(Entry entry)
        {
            if (entry == null || entry.SalePrices == null) return null;
            if (this._currentUser == null) return null;

            // Start and end dates are compared strictly, so a price that starts or ends exactly at
            // the captured time is excluded; the sale code must equal either the customer group or
            // the user name.
            var salePrices = entry.SalePrices.SalePrice.Where(p => (p.SaleType.Equals(SaleType.TypeKey.CustomerPriceGroup.ToString()) || p.SaleType.Equals(SaleType.TypeKey.Customer.ToString())) && (p.SaleCode.Equals(this._customerGroup) || p.SaleCode.Equals(this._currentUser.UserName)) && (p.StartDate < this._dateTimeNow && p.EndDate > this._dateTimeNow) && p.UnitPrice.CurrencyCode.Equals(this._currentCurrencyCode));
            if (salePrices.Count() <= 0) return null;

            // The lowest amount wins: if matching prices are 12.00 and 9.50, the result is 9.50.
            return salePrices.OrderBy(p => p.UnitPrice.Amount).First();
        }

        public virtual IEnumerable<string> GetPromotionsName(Entry entry, string languageCode)
        {
            if (entry == null)
            {
                return null;
            }

            // A MinQuantity of 0 or less is treated as 1; for example, a MinQuantity of 6
            // evaluates six units.
            var quantity = entry.ItemAttributes.MinQuantity <= 0 ? 1 : entry.ItemAttributes.MinQuantity;

            // Names and codes are joined with semicolons, one per node the entry belongs to, so an
            // entry in two nodes of the same catalog repeats that catalog name.
            string catalogName = string.Join(";", GetCatalogNames(entry).ToArray());
            string catalogNodeCodes = string.Join(";", GetCatalogNodeCodes(entry).ToArray());

            // Conditions, policies and segments are applied, while coupon promotions and inactive
            // promotions are left out.
            PromotionFilter filter = new PromotionFilter()
            {
                IgnoreConditions = false,
                IgnorePolicy = false,
                IgnoreSegments = false,
                IncludeCoupons = false,
                IncludeInactive = false
            };

            // The entry is evaluated at the minimum quantity, priced at its sale price for it.
            var promotionEntry = new PromotionEntry(catalogName, catalogNodeCodes, entry.ID, _storeHelper.GetSalePrice(entry, quantity).Amount);

            // Quantity is assigned after Populate, so the clamped value is the one that gets
            // evaluated.
            this._promotionPopulate.Populate(ref promotionEntry, entry);
            promotionEntry.Quantity = quantity;
            var promotionRequestSet = new PromotionEntriesSet();
            promotionRequestSet.Entries.Add(promotionEntry);
            // Records left on this helper's context from an earlier call would otherwise be
            // returned as well.
            _promotionHelper.PromotionContext.PromotionResult.PromotionRecords.Clear();
            _promotionHelper.PromotionContext.TargetGroup = _promotionGroup.GetPromotionGroup(PromotionGroup.PromotionGroupKey.Catalog).Key;
            // The same one-entry set is both the source and the target of the evaluation.
            this._promotionHelper.PromotionContext.SourceEntriesSet = promotionRequestSet;
            this._promotionHelper.PromotionContext.TargetEntriesSet = promotionRequestSet;
            this._promotionHelper.Evaluate(filter);

            var result = new List<string>();
            // Each record becomes one display name; when nothing matches, the result is an empty
            // array rather than null.
            foreach (PromotionItemRecord promotionRecord in _promotionHelper.PromotionContext.PromotionResult.PromotionRecords)
            {
                result.Add(_getPromotionDisplayName(promotionRecord, languageCode));
            }
            
            return result.ToArray();
        }

        /// <summary>
        /// Reads a coupon code from a cookie keyed to the current user and, when it is present,
        /// makes it the coupon for marketing evaluation; an empty or missing cookie leaves the
        /// context unchanged.
        /// </summary>
        public virtual void ApplyCouponCode()
        {
            string datakey = SecurityContext.Current.GetCurrentUserComplexKey(MarketingContext.ContextConstants.Coupons);
            string couponCode = CookieHelper.Get(datakey, true);
            if (!string.IsNullOrEmpty(couponCode))
            {
                SetCouponCode(couponCode);
            }
        }

        /// <summary>
        /// Stores a one-item list under the coupons key, replacing any coupons already there
        /// instead of adding to them.
        /// </summary>
        private static void SetCouponCode(string couponCode)
        {
            List<string> coupons = new List<string>();
            coupons.Add(couponCode);
            if (!MarketingContext.Current.MarketingProfileContext.ContainsKey(MarketingContext.ContextConstants.Coupons))
            {
                MarketingContext.Current.MarketingProfileContext.Add(MarketingContext.ContextConstants.Coupons, coupons);
            }
            else
            {
                MarketingContext.Current.MarketingProfileContext[MarketingContext.ContextConstants.Coupons] = coupons;
            }
        }
 
        /// <summary>
        /// Takes the first language row whose code matches case-insensitively and whose display
        /// name is not empty (for example, "EN" matches "en"); otherwise it falls back to the
        /// promotion's Name.
        /// </summary>
        private string GetPromotionDisplayName(PromotionItemRecord promotionRecord, string languageCode)
        {
            var language = promotionRecord.PromotionItem.DataRow.GetPromotionLanguageRows().FirstOrDefault(p => p.LanguageCode.Equals(languageCode, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(p.DisplayName));

            if (language == null)
            {
                return promotionRecord.PromotionItem.DataRow.Name;
            }
            return language.DisplayName;
        }

        private IEnumerable<string> GetCatalogNames(Entry entry)
        {
            // Uses the first catalog row returned for each node's CatalogId.
            return entry.Nodes.CatalogNode.Select(node => _getCatalogDto(node.CatalogId).Catalog[0].Name);
        }

        private static IEnumerable<string> GetCatalogNodeCodes(Entry entry)
        {
            return entry.Nodes.CatalogNode.Select(node => node.ID);
        }

        /// <summary>
        /// Default group lookup, forwarding to the static PromotionGroup.GetPromotionGroup.
        /// </summary>
        private class PrivatePromotionGroup : IPromotionGroup
        {
            public KeyValuePair<string, string> GetPromotionGroup(PromotionGroup.PromotionGroupKey key)
            {
                return PromotionGroup.GetPromotionGroup(key);
            }
        }

        /// <summary>
        /// Default evaluator: each instance wraps one Mediachase website PromotionHelper, exposes
        /// its context through PromotionContext, and forwards Evaluate to Eval.
        /// </summary>
        private class PrivatePromotionHelper : IPromotionHelper
        {
            private Mediachase.Commerce.Website.Helpers.PromotionHelper _promotionHelper;
            
            public PrivatePromotionHelper()
            {
                this._promotionHelper = new Mediachase.Commerce.Website.Helpers.PromotionHelper();
            }
            
            public Mediachase.Commerce.Marketing.PromotionContext PromotionContext
            {
                get
                {
                    return this._promotionHelper.PromotionContext;
                }
                set
                {
                    this._promotionHelper.PromotionContext = value;
                }
            }

            public void Evaluate(PromotionFilter filter)
            {
                this._promotionHelper.Eval(filter);
            }
        }
    }
}
