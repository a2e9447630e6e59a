// Stand-in for the commerce host library (Mediachase.Commerce.Website.Helpers): entry names, URLs and prices, payment plug-ins, promotion evaluation.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Xml.Linq;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Security;
using Mediachase.Commerce.Marketing;

namespace Mediachase.Commerce.Website.Helpers
{
    public static class StoreHelper
    {
        private const string ProductPageTemplate = "~/Templates/WineStore/Pages/WineDetail.aspx";

        /// <summary>The entry's display name (its DisplayName meta field, else its name); empty for no entry.</summary>
        public static string GetEntryDisplayName(Entry entry)
        {
            return entry == null ? string.Empty : DisplayName(entry.ItemAttributes, entry.Name);
        }

        /// <summary>The node's display name (its DisplayName meta field, else its name); empty for no node.</summary>
        public static string GetNodeDisplayName(CatalogNode node)
        {
            return node == null ? string.Empty : DisplayName(node.ItemAttributes, node.Name);
        }

        /// <summary>
        /// The product page of the entry ("~/..."): the catalog page provider's entry page of the CMS
        /// page tree (App_Data/Pages.xml) with the entry code as "ec"; empty for no entry.
        /// </summary>
        public static string GetEntryUrl(Entry entry)
        {
            if (entry == null)
            {
                return string.Empty;
            }
            var code = HttpUtility.UrlEncode(entry.ID);
            var page = CatalogEntryPage.Find();
            return page == null
                ? ProductPageTemplate + "?ec=" + code
                : string.Format(CultureInfo.InvariantCulture, "{0}?id={1}__{2}&ec={3}", page.Template, entry.CatalogEntryId, page.Provider, code);
        }

        /// <summary>
        /// The lowest price of the entry for this quantity in the visitor's currency: the list price or
        /// an applicable sale price (never null for an entry with a list price).
        /// </summary>
        public static Price GetSalePrice(Entry entry, decimal quantity)
        {
            if (entry == null)
            {
                return null;
            }
            var listPrice = entry.ItemAttributes == null ? null : entry.ItemAttributes.ListPrice;
            var sale = BestSalePrice(entry, quantity);
            return sale != null && (listPrice == null || sale.Amount < listPrice.Amount) ? sale : listPrice;
        }

        /// <summary>
        /// The entry's price after discounts: its sale price (GetSalePrice) for the entry's minimum quantity, less
        /// the running catalog promotions (no coupons) on one unit; null for an entry without a price.
        /// </summary>
        public static Price GetDiscountPrice(Entry entry)
        {
            if (entry == null)
            {
                return null;
            }
            var quantity = entry.ItemAttributes == null || entry.ItemAttributes.MinQuantity <= 0 ? 1m : entry.ItemAttributes.MinQuantity;
            var price = GetSalePrice(entry, quantity);
            if (price == null)
            {
                return null;
            }
            var promotionEntry = new PromotionEntry(null, null, entry.ID, price.Amount) { Quantity = 1 };
            new PromotionEntryPopulate().Populate(ref promotionEntry, entry);
            var set = new PromotionEntriesSet();
            set.Entries.Add(promotionEntry);
            var context = new PromotionContext { TargetGroup = PromotionGroup.GetPromotionGroup(PromotionGroup.PromotionGroupKey.Catalog).Key, SourceEntriesSet = set, TargetEntriesSet = set };
            PromotionEngine.Evaluate(context, new PromotionFilter());
            var discount = context.PromotionResult.PromotionRecords.Sum(r => r.Amount);
            return discount <= 0 ? price : CatalogObjects.Price(price.Amount - discount, price.CurrencyCode, price.CurrencyCode);
        }

        private static string DisplayName(ItemAttributes attributes, string name)
        {
            var attribute = attributes == null ? null : attributes["DisplayName"];
            var value = attribute == null || attribute.Value == null || attribute.Value.Length == 0 ? null : attribute.Value[0];
            return string.IsNullOrEmpty(value) ? name ?? string.Empty : value;
        }

        /// <summary>
        /// The cheapest sale price in the visitor's currency that is running now, whose minimum
        /// quantity is reached, and that is for all customers, for the signed-in user (Customer) or
        /// for the user's customer group (CustomerPriceGroup); null if none.
        /// </summary>
        private static Price BestSalePrice(Entry entry, decimal quantity)
        {
            var record = CatalogStore.Current.FindEntry(entry.ID);
            if (record == null || record.SalePrices.Count == 0)
            {
                return null;
            }
            var currency = CatalogObjects.CurrentCurrency();
            var now = FrameworkContext.Current.CurrentDateTime;
            string userName = null, customerGroup = null;
            if (record.SalePrices.Any(s => s.SaleType != SaleType.TypeKey.AllCustomers.ToString()))
            {
                userName = SecurityContext.Current.CurrentUserName;
                var contact = userName == null ? null : CustomerContext.Current.CurrentContact;
                customerGroup = contact == null ? null : contact.CustomerGroup;
            }
            var best = record.SalePrices
                .Where(s => string.Equals(s.Currency, currency, StringComparison.OrdinalIgnoreCase)
                    && s.StartDate <= now && s.EndDate >= now
                    && s.MinQuantity <= quantity
                    && (s.SaleType == SaleType.TypeKey.AllCustomers.ToString()
                        || (s.SaleType == SaleType.TypeKey.Customer.ToString() && userName != null && s.SaleCode == userName)
                        || (s.SaleType == SaleType.TypeKey.CustomerPriceGroup.ToString() && customerGroup != null && s.SaleCode == customerGroup)))
                .OrderBy(s => s.UnitPrice)
                .FirstOrDefault();
            return best == null ? null : CatalogObjects.Price(best.UnitPrice, best.Currency, best.Currency);
        }

        /// <summary>Where the CMS serves catalog entries: the page provider's name and its entry page type's template.</summary>
        private sealed class CatalogEntryPage
        {
            public string Provider;
            public string Template;

            private static readonly object Sync = new object();
            private static DateTime _readWriteTime;
            private static CatalogEntryPage _read;

            /// <summary>Read from the page tree, again when the file changes; null without a page tree or provider.</summary>
            public static CatalogEntryPage Find()
            {
                var path = HostState.MapPath("App_Data/Pages.xml");
                if (!File.Exists(path))
                {
                    return null;
                }
                var writeTime = File.GetLastWriteTimeUtc(path);
                lock (Sync)
                {
                    if (writeTime != _readWriteTime)
                    {
                        _read = Read(path);
                        _readWriteTime = writeTime;
                    }
                    return _read;
                }
            }

            private static CatalogEntryPage Read(string path)
            {
                var root = XDocument.Load(path).Root;
                var provider = root.Elements("pageProvider").FirstOrDefault(p => (string)p.Attribute("name") == "CatalogPageProvider");
                if (provider == null)
                {
                    return null;
                }
                var pageType = root.Elements("pageType").FirstOrDefault(t => (string)t.Attribute("id") == (string)provider.Attribute("entryPageType"));
                var template = pageType == null ? null : (string)pageType.Attribute("template");
                return string.IsNullOrEmpty(template) ? null : new CatalogEntryPage { Provider = (string)provider.Attribute("name"), Template = template };
            }
        }

        /// <summary>
        /// Loads (without adding it) the checkout control of the payment method with this system keyword:
        /// ~/Templates/WineStore/Plugins/Payment/{systemKeyword}/PaymentMethod.ascx, through the parent's (or its
        /// page's) template control.
        /// </summary>
        public static Control LoadPaymentPlugin(Control parent, string systemKeyword)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            if (string.IsNullOrEmpty(systemKeyword)) throw new ArgumentNullException("systemKeyword");
            var template = parent as TemplateControl ?? parent.TemplateControl ?? parent.Page;
            if (template == null) throw new InvalidOperationException("The payment plug-in needs a parent within a page or user control.");
            return template.LoadControl("~/Templates/WineStore/Plugins/Payment/" + systemKeyword + "/PaymentMethod.ascx");
        }
    }

    public class PromotionHelper
    {
        public PromotionHelper()
        {
            PromotionContext = new PromotionContext();
        }

        public PromotionContext PromotionContext { get; set; }

        /// <summary>
        /// Evaluates the promotions of the context's target group over its target entries and adds the ones that
        /// apply to PromotionContext.PromotionResult (see PromotionEngine for the filter's meaning).
        /// </summary>
        public void Eval(PromotionFilter filter)
        {
            PromotionEngine.Evaluate(PromotionContext, filter);
        }
    }
}
