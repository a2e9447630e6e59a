/*
 * Builds the data a product's buy module shows: main price, discounted price, quantity choices,
 * promotion names, discount percent and amount, and whether the product is in the compare list.
 * GetBuyModuleInformation loads the catalog entry with its variations and gets the main price from
 * the product helper. It then passes the injected discount-price function through
 * GetDiscountPrice, so a discount counts only when it is lower than the main price and in the same
 * currency. Every dependency comes through the constructor, and the parameterless constructor
 * wires in the catalog context, store helper, compare service and default cart.
 */
namespace EPiServer.Business.WineStore.Controllers
{
    using System;
    using System.Linq;

    using log4net;

    using Helpers;
    using Objects;
    using Extensions;
    using Mediachase.Commerce;
    using Mediachase.Commerce.Catalog.Objects;
    using Mediachase.Commerce.Catalog.Managers;
    using Mediachase.Commerce.Shared;
    using Mediachase.Commerce.Website.Helpers;
    using Mediachase.Commerce.Catalog;
    using System.Globalization;
    using PromotionHelper = Helpers.PromotionHelper;

    /// <summary>
    /// A class used to provide functions that support for BuyModule feature.
    /// </summary>
    public class BuyModuleController
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(BuyModuleController));

        private readonly Func<string, CatalogEntryResponseGroup, Entry> _getCatalogEntry;
        private readonly PromotionHelper _promotionHelper;
        /// <summary>
        /// Static, so every constructor call replaces this function for all instances; the static
        /// GetDiscountPrice reads it from here.
        /// </summary>
        private static Func<Entry, Price> _getDiscountPrice;
        private readonly Func<string, ResultMessage> _isInCompareList;
        private readonly CartHelper _cartHelper;
        private readonly ProductHelper _productHelper;

        public BuyModuleController()
            : this(CatalogContext.Current.GetCatalogEntry, new PromotionHelper(), StoreHelper.GetDiscountPrice,
                new Services.CompareProductService().IsInCompareList, new CartHelper(Mediachase.Commerce.Orders.Cart.DefaultName), new ProductHelper())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BuyModuleController"/> class.
        /// </summary>
        /// <param name="getCatalogEntry">The function that gets entry from databse.</param>
        /// <param name="promotionHelper">The method that retrieves promotions of an entry.</param>
        /// <param name="getDiscountPrice">The method that gets discount price of an entry.</param>
        /// <param name="isInCompareList">The function that checks an entry existed in compare list or not.</param>
        /// <param name="cartHelper">The <see cref="CartHelper"/> object.</param>
        /// <param name="productHelper">the <see cref="ProductHelper"/> object</param>
        public BuyModuleController(Func<string, CatalogEntryResponseGroup, Entry> getCatalogEntry,
            PromotionHelper promotionHelper, Func<Entry, Price> getDiscountPrice, Func<string, ResultMessage> isInCompareList, CartHelper cartHelper, ProductHelper productHelper)
        {
            _getCatalogEntry = getCatalogEntry;
            _promotionHelper = promotionHelper;
            _getDiscountPrice = getDiscountPrice;
            _isInCompareList = isInCompareList;
            _cartHelper = cartHelper;
            _productHelper = productHelper;
        }

        /// <summary>
        /// Gets the product's buy module's items.
        /// </summary>
        /// <param name="productCode">The product's code that will be retrieved.</param>
        /// <param name="languageCode">The language code that will be used to retrieve some data.</param>
        /// <returns>The <see cref="BuyModuleItemResult"/> object.</returns>
        public BuyModuleItemResult GetBuyModuleInformation(string productCode, string languageCode)
        {
            _log.Info("Start GetBuyModuleInformation method");

            // The result starts out failed, and each early return hands it back that way;
            // IsSuccess becomes true only after every field has been filled.
            var result = new BuyModuleItemResult() { IsSuccess = false };

            //check product code and language code.
            if(string.IsNullOrEmpty(productCode) || string.IsNullOrEmpty(languageCode))
            {
                _log.Warn("Product Code Or Language Code is invalid - Product Cocde: " + productCode + " & Language Code: " + languageCode);
                return result;
            }

            // Only the Variations response group is requested, which is enough for pricing and
            // quantities.
            var catalogEntry = _getCatalogEntry(productCode, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Variations));
            
            if(catalogEntry == null)
            {
                _log.Warn("Can not get entry information");
                return result;
            }

            var mainPrice = _productHelper.GetMainPrice(catalogEntry);
            result.MainPrice = mainPrice.FormattedPrice;

            var discountPrice = GetDiscountPrice(catalogEntry, mainPrice);
            result.DiscountPrice = discountPrice != null ? discountPrice.FormattedPrice : string.Empty;


            #region Quantity dropdown
            // The quantity choices depend on the cart, so the default cart helper is passed along
            // with the entry.
            result.Quantities = _productHelper.GetQuantities(catalogEntry, _cartHelper);
            #endregion

            #region Promotion text
            result.Promotions = _promotionHelper.GetPromotionsName(catalogEntry, languageCode);
            #endregion

            #region Discount percent
            if (discountPrice != null && mainPrice != null)
            {
                // Worked example: a main price of 20.00 and a discount of 15.00 give (5 / 20) *
                // 100 = 25, formatted as "25%". decimal.Round uses banker's rounding by default,
                // so 12.5 becomes 12. The invariant culture keeps the number free of
                // locale-specific formatting.
                result.DiscountPercent = string.Format(CultureInfo.InvariantCulture, "{0}{1}", decimal.Round((mainPrice.Amount - discountPrice.Amount) / mainPrice.Amount * 100), "%");

                // The saving is formatted in the discount's currency, which GetDiscountPrice has
                // already required to match the main price's currency.
                result.DiscountAmount = CurrencyFormatter.FormatCurrency(mainPrice.Amount - discountPrice.Amount, discountPrice.CurrencyCode);
            }
            #endregion

            // The compare list is checked by the entry's ID, not by the product code the caller
            // passed in.
            result.IsInCompareList = _isInCompareList(catalogEntry.ID).IsSuccess;

            result.IsSuccess = true;
            _log.Info("The getting buy module information job completed successfully");
            return result;
        }

        /// <summary>
        /// Returns the discount price only when it exists, is strictly below the main price and has
        /// the same currency code; otherwise it returns null. For example, a main price of 10 USD
        /// with a discount of 10 USD gives null, and so does a discount of 8 EUR.
        /// </summary>
        private static Price GetDiscountPrice(Entry entry, Price mainPrice)
        {
            var discountPrice = _getDiscountPrice(entry);
 
            if (discountPrice != null &&
               (discountPrice.Amount < mainPrice.Amount) &&
               discountPrice.CurrencyCode.Equals(mainPrice.CurrencyCode))
            {
                return discountPrice;
            }
 
            return null;
        }
    }
}
