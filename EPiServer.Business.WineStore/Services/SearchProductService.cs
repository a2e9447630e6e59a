/*
 * Builds ProductOverviewResult pages from catalog searches, either by node with filters or by
 * keyword. Both search methods store the language code and call SearchProductController. An empty
 * search returns a successful result with a translated no-products message; otherwise each
 * returned Entry is mapped through ToProductOverview. ToProductOverview gathers the name, links,
 * image, rating, review count, description, promotions, prices, compare-list state and quantities
 * from the injected helpers. The language code lives in an instance field, so it must be set, by a
 * search call or through LanguageCode, before ToProductOverview is called on its own.
 */
namespace EPiServer.Business.WineStore.Services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.ServiceModel.Activation;
    using System.Web;
    using EPiServer.Business.Commerce;
    using EPiServer.Business.Commerce.Services;
    using EPiServer.Business.WineStore.Controllers;
    using EPiServer.Business.WineStore.Extensions;
    using EPiServer.Business.WineStore.Helpers;
    using EPiServer.Business.WineStore.Objects;
    using Mediachase.Commerce.Catalog;
    using Mediachase.Commerce.Catalog.Objects;
    using Mediachase.Commerce.Website.Helpers;
    using PromotionHelper = EPiServer.Business.WineStore.Helpers.PromotionHelper;

    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class SearchProductService : ServiceBase, ISearchProductService
    {
        /// <summary>
        /// Wraps the static UriSupport methods behind IUriSupport, so the constructors can take
        /// link resolution as a swappable dependency.
        /// </summary>
        private class PrivateUriSupport : IUriSupport
        {
            public string ResolveUrlBySettings(string path)
            {
                return UriSupport.ResolveUrlBySettings(path);
            }

            public string AbsoluteUrlBySettings(string path)
            {
                return UriSupport.AbsoluteUrlBySettings(path);
            }
        }

        /// <summary>
        /// Length limit passed to GetProductDescription for each ShortDescription.
        /// </summary>
        private const int MAX_DESCRIPTION_CHAR = 200;

        private SearchProductController _searchProductController;
        private ICatalogSystem _catalogContext;
        private ILanguageManager _languageManager;
        private IUriSupport _uriSupport;
        private IStoreHelper _storeHelper;
        private RatingHelper _ratingHelper;
        /// <summary>
        /// Returns a ResultMessage for an entry id; only its IsSuccess is read, and it becomes
        /// ProductOverview.IsInCompareList.
        /// </summary>
        private Func<string, ResultMessage> _isInCompareList;
        private PromotionHelper _promotionHelper;
        private CartHelper _cartHelper;
        private ProductHelper _productHelper;
        /// <summary>
        /// Language for promotion names, set by each search call or through LanguageCode; no
        /// constructor assigns it, so it is null until then.
        /// </summary>
        private string _languageCode;

        /// <summary>
        /// Builds every collaborator itself, using CatalogContext.Current as the catalog and a
        /// CartHelper over the cart named Cart.DefaultName.
        /// </summary>
        public SearchProductService()
            : this(new SearchProductController(), CatalogContext.Current, new DefaultLanguageManager(), new PrivateUriSupport(), new DefaultStoreHelper(),
                new CompareProductService().IsInCompareList, new PromotionHelper(), new CartHelper(Mediachase.Commerce.Orders.Cart.DefaultName), new RatingHelper(), new ProductHelper())
        {
        }

        /// <summary>
        /// Stores each collaborator as given. The search methods use the controller, the catalog
        /// and the language manager, and ToProductOverview uses the rest.
        /// </summary>
        public SearchProductService(SearchProductController searchProductController, ICatalogSystem catalogContext, ILanguageManager languageManager,
            IUriSupport uriSupport, IStoreHelper storeHelper, Func<string, ResultMessage> isInCompareList,
            PromotionHelper promotionHelper, CartHelper cartHelper, RatingHelper ratingHelper, ProductHelper productHelper)
        {
            _searchProductController = searchProductController;
            _catalogContext = catalogContext;
            _languageManager = languageManager;
            _uriSupport = uriSupport;
            _storeHelper = storeHelper;
            _isInCompareList = isInCompareList;
            _promotionHelper = promotionHelper;
            _cartHelper = cartHelper;
            _ratingHelper = ratingHelper;
            _productHelper = productHelper;
        }

        /// <summary>
        /// The given controller, catalog and language manager, with the default store, URI, rating,
        /// promotion, cart, product and compare-list helpers that ToProductOverview uses.
        /// </summary>
        public SearchProductService(SearchProductController searchProductController, ICatalogSystem catalogContext, ILanguageManager languageManager)
            : this(searchProductController, catalogContext, languageManager, new PrivateUriSupport(), new DefaultStoreHelper(),
                new CompareProductService().IsInCompareList, new PromotionHelper(), new CartHelper(Mediachase.Commerce.Orders.Cart.DefaultName), new RatingHelper(), new ProductHelper())
        {
        }

        public string LanguageCode
        {
            get
            {
                return _languageCode;
            }
            set
            {
                _languageCode = value;
            }
        }

        /// <summary>
        /// Searches a catalog node, passing mappedFilters and the paging values to the controller
        /// unchanged. ProductCount comes from TotalResults, not from Items, so it can exceed the
        /// number of entries mapped for this page, for example 45 found with 10 retrieved.
        /// </summary>
        public ProductOverviewResult SearchProducts(string catalogNodeCode, int startingRecord, int recordsToRetrieve, string languageCode, string mappedFilters)
        {
            _languageCode = languageCode;
            // Both return paths below set IsSuccess to true, so this false is overwritten whenever
            // the method returns.
            ProductOverviewResult productOverviewResult = new ProductOverviewResult
            {
                IsSuccess = false
            };

            var searchResult = _searchProductController.Search(catalogNodeCode, startingRecord, recordsToRetrieve, mappedFilters);
            // An empty search gives a success with no items, a zero count and the
            // NoProductInCatalog text, not a failure.
            if (searchResult.IsEmpty())
            {
                productOverviewResult.IsSuccess = true;
                productOverviewResult.Items = new List<ProductOverview>();
                productOverviewResult.ProductCount = 0;
                productOverviewResult.CatalogNodeMessage = _languageManager.Translate("/WineStore/Service/NoProductInCatalog");
                return productOverviewResult;
            }

            var products = new List<ProductOverview>();
            // ToProductOverview returns null for a null entry, so such an entry adds a null item
            // to the list.
            foreach (var entry in searchResult.Entry)
            {
                products.Add(this.ToProductOverview(entry));
            }

            productOverviewResult.Items = products;
            productOverviewResult.ProductCount = searchResult.TotalResults;
            // The message states the product count when the node code resolves, or names the code
            // when it does not.
            productOverviewResult.CatalogNodeMessage = GetCatalogNodeMessage(catalogNodeCode, searchResult.TotalResults);
            productOverviewResult.IsSuccess = true;

            return productOverviewResult;
        }

        /// <summary>
        /// Keyword search that follows the same flow as SearchProducts, but with no filters and no
        /// node lookup.
        /// </summary>
        public ProductOverviewResult SearchProductsByKeyword(int startingRecord, int recordsToRetrieve, string languageCode, string keyword)
        {
            _languageCode = languageCode;
            ProductOverviewResult productOverviewResult = new ProductOverviewResult
            {
                IsSuccess = false
            };

            Entries searchResult = _searchProductController.Search(startingRecord, recordsToRetrieve, keyword);
            if (searchResult.IsEmpty())
            {
                productOverviewResult.IsSuccess = true;
                productOverviewResult.Items = new List<ProductOverview>();
                productOverviewResult.ProductCount = 0;
                productOverviewResult.CatalogNodeMessage = _languageManager.Translate("/WineStore/Service/NoProductInCatalog");
                return productOverviewResult;
            }

            var products = new List<ProductOverview>();
            foreach (var entry in searchResult.Entry)
            {
                products.Add(this.ToProductOverview(entry));
            }

            productOverviewResult.Items = products;
            productOverviewResult.ProductCount = searchResult.TotalResults;
            // No node is involved, so a successful keyword search carries an empty message.
            productOverviewResult.CatalogNodeMessage = string.Empty;
            productOverviewResult.IsSuccess = true;

            return productOverviewResult;
        }

        /// <summary>
        /// Maps one Entry to a ProductOverview and returns null for a null entry; the method is
        /// virtual, so a subclass can change the mapping.
        /// </summary>
        public virtual ProductOverview ToProductOverview(Entry entry)
        {
            if (entry == null)
            {
                return null;
            }

            // Name is HTML-encoded. ProductPageLink is the entry path resolved by settings, while
            // EncodedProductPageLink is the absolute URL after URL-encoding, so it can sit inside
            // another URL's query string.
            var productOverview = new ProductOverview
                                  {
                Code = entry.ID,
                Name = _storeHelper.GetEntryDisplayName(entry).ToHtmlEncoded(),
                ProductPageLink = _uriSupport.ResolveUrlBySettings(_storeHelper.GetEntryPath(entry)),
                EncodedProductPageLink = HttpUtility.UrlEncode(_uriSupport.AbsoluteUrlBySettings(_storeHelper.GetEntryPath(entry))),
                Image = _storeHelper.GetThumbnailImageLink(entry),
                Rating = _ratingHelper.GetRoundedRating(entry.ID),
                NumberOfReview = _productHelper.GetNumberOfReview(entry.ID),
                ShortDescription = _productHelper.GetProductDescription(entry, MAX_DESCRIPTION_CHAR)
            };

            // Promotions are filled only when the entry has node data; otherwise they keep their
            // default value.
            if (entry.Nodes != null)
            {
                productOverview.Promotions = _promotionHelper.GetPromotionsName(entry, _languageCode);
            }

            var listPrice = _productHelper.GetMainPrice(entry);
            // DiscountPrice stays empty unless the store's discount is strictly below the list
            // price.
            var discountPrice = this.GetDiscountPrice(entry, listPrice);
            productOverview.DiscountPrice = discountPrice != null ? discountPrice.FormattedPrice : string.Empty;

            // The saving percentage is (list - discount) / list * 100, rounded by decimal.Round to
            // the nearest integer with ties going to even. List 20 and discount 15 give 25, and
            // list 8 and discount 7 give 12.5, which rounds to 12.
            if (discountPrice != null)
            {
                productOverview.SaveInformation = string.Format(CultureInfo.InvariantCulture, _languageManager.Translate("/WineStore/Service/saveinformation"), decimal.Round((listPrice.Amount - discountPrice.Amount) / listPrice.Amount * 100));
            }

            productOverview.ListPrice = listPrice.FormattedPrice;
            productOverview.IsInCompareList = _isInCompareList(entry.ID).IsSuccess;
            productOverview.Quantities = _productHelper.GetQuantities(entry, _cartHelper);

            return productOverview;
        }

        /// <summary>
        /// Returns the store's discount price only when it is non-null and lower than mainPrice. An
        /// equal price, such as 10 against 10, gives null, so no saving is shown.
        /// </summary>
        private Price GetDiscountPrice(Entry entry, Price mainPrice)
        {
            var result = _storeHelper.GetDiscountPrice(entry);
            if (result != null && result.Amount < mainPrice.Amount)
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Formats with the invariant culture. NumberOfProducts receives the count when the node
        /// code is found in the catalog; otherwise NoCatalogNode receives the code itself.
        /// </summary>
        private string GetCatalogNodeMessage(string catalogNodeCode, int numberOfProducts)
        {
            if (_catalogContext.GetCatalogNode(catalogNodeCode) != null)
            {
                return string.Format(CultureInfo.InvariantCulture, _languageManager.Translate("/WineStore/Service/NumberOfProducts"), numberOfProducts);
            }

            return string.Format(CultureInfo.InvariantCulture, _languageManager.Translate("/WineStore/Service/NoCatalogNode"), catalogNodeCode);
        }
    }
}
