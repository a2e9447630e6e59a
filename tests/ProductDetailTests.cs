/*
 * Checks the wine detail page and the pieces behind it: the rendered page, template lookup, the
 * buy box, browse history, related products, and the page's currency and quick-search postbacks.
 * Page tests drive a Visitor through HTTP requests and read its Status and Location after each
 * one. Because the currency pick and the cart follow the same Visitor from one request to the
 * next, a Visitor keeps its cookies and session between requests. The other tests hand a private
 * static method to SiteHost.Run and open a RequestContext around direct calls to controllers and
 * services. State added inside that context, such as a cart line or a compare-list entry, is seen
 * by later calls in the same context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.Services;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Objects;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class ProductDetailTests
    {
        /// <summary>
        /// The URL ends in the entry-code parameter, so a test appends the code, as in DetailPage +
        /// "W-001".
        /// </summary>
        private const string DetailPage = "Templates/WineStore/Pages/WineDetail.aspx?id=32&ec=";

        [Fact]
        public void TheWineDetailPageShowsTheWineWithItsDetailsRegionRelatedProductsAndSeoMeta()
        {
            var visitor = new Visitor();
            var html = visitor.Get(DetailPage + "W-001");

            Assert.Equal(200, visitor.Status);
            Assert.Contains("<h1>Chateau Lamarque Haut-Medoc 2015</h1>", html);
            // Country and region come out as adjacent term and definition pairs in one definition
            // list, and the assertion needs them in exactly this order with no whitespace between.
            Assert.Contains("<dt>Wine Country</dt><dd>France</dd><dt>Region</dt><dd>Bordeaux</dd>", html);
            Assert.Contains("<meta name=\"description\" content=\"Left-bank Bordeaux red, 2015 vintage.\"", html);
            Assert.Contains("src=\"/Assets/Catalog/region.png\"", html);
            // Related products link to their own detail page through the ec parameter.
            Assert.Contains("ec=W-003\">Chianti Classico 2017</a>", html);
            // Bundles that contain this wine are listed with their pound price after the link.
            Assert.Contains("Bordeaux Discovery Pair</a> &#163;55.00", html);
        }

        [Fact]
        public void TheDetailPageUsesTheEntrysTemplateShowsAnInactiveEntryAsUnavailableAndAnUnknownCodeIsNotFound()
        {
            var visitor = new Visitor();
            var bundle = visitor.Get(DetailPage + "B-001");
            Assert.Equal(200, visitor.Status);
            // B-001 is a bundle, so the page renders the bundle template; the control id shows
            // which template was loaded.
            Assert.Contains("_ctl00_DisplayModule_ProductAttributes", bundle);
            Assert.Contains("Features", bundle);
            Assert.Contains("<dt>Bottles</dt><dd>2</dd>", bundle);

            // An inactive entry still answers 200 rather than 404. The page shows an unavailable
            // notice, drops the buy module, and still writes a keywords meta tag built from the
            // code.
            var inactive = visitor.Get(DetailPage + "W-006");
            Assert.Equal(200, visitor.Status);
            Assert.Contains("This product is not available at the moment.", inactive);
            Assert.DoesNotContain("buyModule", inactive);
            Assert.Contains("<meta name=\"keywords\" content=\"View details, W-006\"", inactive);

            // Only a code with no catalog entry gives 404.
            visitor.Get(DetailPage + "W-999");
            Assert.Equal(404, visitor.Status);
        }

        [Fact]
        public void OnlyRegisteredEntryTemplatesHaveAPath()
        {
            SiteHost.Run(OnlyRegisteredEntryTemplatesHaveAPathInSite);
        }

        private static void OnlyRegisteredEntryTemplatesHaveAPathInSite()
        {
            using (new RequestContext())
            {
                var controller = new DetailPageRenderController();
                // The lookup ignores case: a lowercase name finds the registered bundle template
                // and returns an app-relative path.
                Assert.Equal("~/Templates/WineStore/DisplayTemplates/BundleDetailTemplate.ascx", controller.GetTemplatePath("bundledetailtemplate"));
                // An unregistered name gives an empty string, while a null name gives null, so
                // callers must handle both results.
                Assert.Equal(string.Empty, controller.GetTemplatePath("NoSuchTemplate"));
                Assert.Null(controller.GetTemplatePath(null));
            }
        }

        [Fact]
        public void TheBuyBoxGivesPricesSavingQuantitiesAndPromotions()
        {
            SiteHost.Run(TheBuyBoxGivesPricesSavingQuantitiesAndPromotionsInSite);
        }

        private static void TheBuyBoxGivesPricesSavingQuantitiesAndPromotionsInSite()
        {
            using (new RequestContext())
            {
                var result = new BuyModuleService().GetBuyModuleInformation("W-001", "en");

                Assert.True(result.IsSuccess);
                Assert.Equal("£19.50", result.MainPrice);
                // Worked numbers: 10% of £19.50 is £1.95, which leaves £17.55; the percent comes
                // back as a string with its sign.
                Assert.Equal("£17.55", result.DiscountPrice);
                Assert.Equal("10%", result.DiscountPercent);
                Assert.Equal("£1.95", result.DiscountAmount);
                // With nothing in the cart, the quantity choices run from 1 to 12.
                Assert.Equal(Enumerable.Range(1, 12), result.Quantities);
                Assert.Equal(new[] { "10% off all Bordeaux wines" }, result.Promotions);
                Assert.False(result.IsInCompareList);
            }
        }

        [Fact]
        public void TheBuyBoxRefusesMissingInputAndFollowsTheCartAndTheCompareList()
        {
            SiteHost.Run(TheBuyBoxRefusesMissingInputAndFollowsTheCartAndTheCompareListInSite);
        }

        private static void TheBuyBoxRefusesMissingInputAndFollowsTheCartAndTheCompareListInSite()
        {
            using (new RequestContext())
            {
                var service = new BuyModuleService();
                // An empty code, a null language or an unknown code each give a failed result
                // rather than an exception.
                Assert.False(service.GetBuyModuleInformation("", "en").IsSuccess);
                Assert.False(service.GetBuyModuleInformation("W-001", null).IsSuccess);
                Assert.False(service.GetBuyModuleInformation("W-999", "en").IsSuccess);

                // W-003 has no promotion. Its discount price is an empty string but its discount
                // percent is null, and its promotion list is empty, not null.
                var noSale = service.GetBuyModuleInformation("W-003", "en");
                Assert.Equal("£16.50", noSale.MainPrice);
                Assert.Equal(string.Empty, noSale.DiscountPrice);
                Assert.Null(noSale.DiscountPercent);
                Assert.Empty(noSale.Promotions);

                // Putting five W-003 in the cart and adding it to the compare list in the same
                // RequestContext changes what a new service instance reports, so this state lives
                // in the context and not in the service.
                new CartController().AddToCart("W-003", 5);
                Assert.True(new CompareProductService().AddToCompareList("W-003").IsSuccess);
                var inCart = new BuyModuleService().GetBuyModuleInformation("W-003", "en");
                // With five already in the cart, the choices grow to run from 1 to 19.
                Assert.Equal(Enumerable.Range(1, 19), inCart.Quantities);
                Assert.True(inCart.IsInCompareList);
            }
        }

        [Fact]
        public void ViewedProductsAreListedOnTheNextProductPageWithoutTheCurrentOne()
        {
            var visitor = new Visitor();
            // The id parameter uses the catalog page provider form; visiting W-002 and then W-001
            // fills the history read on the W-003 page.
            visitor.Get("Templates/WineStore/Pages/WineDetail.aspx?id=2__CatalogPageProvider&ec=W-002");
            visitor.Get("Templates/WineStore/Pages/WineDetail.aspx?id=1__CatalogPageProvider&ec=W-001");
            var html = visitor.Get("Templates/WineStore/Pages/WineDetail.aspx?id=3__CatalogPageProvider&ec=W-003");
            Assert.Equal(200, visitor.Status);

            // Only the markup after the Recently viewed heading is checked, so related-product
            // links earlier on the page cannot satisfy these assertions.
            var recent = html.Substring(html.IndexOf("Recently viewed", StringComparison.Ordinal));
            Assert.Contains("href=\"/Templates/WineStore/Pages/WineDetail.aspx?id=1__CatalogPageProvider&ec=W-001\">Château Lamarque Haut-Médoc 2015</a>", recent);
            Assert.Contains("ec=W-002\">Pauillac Réserve 2012</a>", recent);
            // The page being viewed is left out of its own history list.
            Assert.DoesNotContain("ec=W-003", recent);
        }

        [Fact]
        public void TheProductPagePostsBackItsCurrencyPickAndItsQuickSearch()
        {
            // This is the UniqueID of the currency drop-down; it is posted both as the event
            // target and as the field, the way an auto-postback select sends it.
            const string currency = "ctl00$HeaderArea$headerCommands$currencyPicker$currencySelect";
            var visitor = new Visitor();
            // The first GET gives the Visitor a page to post back from.
            visitor.Get(DetailPage + "W-001");
            visitor.Post(DetailPage + "W-003", "__EVENTTARGET", currency, currency, "EUR");
            // The currency pick answers with a 302 redirect. The euro price the service then
            // returns for the same Visitor shows that the pick was kept.
            Assert.Equal(302, visitor.Status);
            Assert.Contains("\"MainPrice\":\"19,30 €\"", visitor.Call("Services/BuyModuleService.svc/GetBuyModuleInformation", "{ \"productCode\" : \"W-003\" , \"languageCode\" : \"en\" }"));

            // An empty event target plus the search button's name and value makes this a button
            // submit; the search redirects to page 23 with the text in the query.
            visitor.Post(DetailPage + "B-001", "__EVENTTARGET", "", "ctl00$HeaderArea$MainMenu$QuickSearch$SearchText", "Rioja", "ctl00$HeaderArea$MainMenu$QuickSearch$SearchSubmitButton", "Search");
            Assert.Equal("/23/?search=Rioja", visitor.Location);
        }

        [Fact]
        public void BrowseHistoryKeepsFourCodesShowsThreeAndSkipsTheCurrentAndUnknownOnes()
        {
            SiteHost.Run(BrowseHistoryKeepsFourCodesShowsThreeAndSkipsTheCurrentAndUnknownOnesInSite);
        }

        private static void BrowseHistoryKeepsFourCodesShowsThreeAndSkipsTheCurrentAndUnknownOnesInSite()
        {
            using (new RequestContext())
            {
                var cookies = new Dictionary<string, string>();
                // The controller reads and writes the BrowseHistory value through the first and
                // third delegates and resolves codes through the second. Here the delegates work
                // on a local dictionary, so the stored value can be inspected.
                var controller = new RecentlyViewedController(k => cookies.ContainsKey(k) ? cookies[k] : null, CatalogContext.Current.GetCatalogEntry, (k, v) => cookies[k] = v);
                // Joins the entries' IDs with commas, so a whole list compares as one string.
                Func<IEnumerable<Entry>, string> codes = list => string.Join(",", list.Select(e => e.ID));
                // X-404 has no catalog entry, and W-002 is visited twice.
                foreach (var code in new[] { "W-001", "W-002", "W-003", "X-404", "W-002" })
                {
                    controller.AddBrowseHistory(code);
                }

                // The expectations fit a newest-first list of four codes in which a repeat moves
                // to the front: W-002, X-404, W-003, W-001. Three codes are taken after dropping
                // the current one, then unknown codes are skipped, which gives W-002,W-003. With
                // W-002 current, the three are X-404, W-003 and W-001, which gives W-003,W-001.
                Assert.Equal("W-002,W-003", codes(controller.GetBrowseHistory()));
                Assert.Equal("W-003,W-001", codes(controller.GetBrowseHistory("W-002")));
                // A current code that is not in the history, such as B-001, changes nothing.
                Assert.Equal("W-002,W-003", codes(controller.GetBrowseHistory("B-001")));
                // W-004 pushes the oldest code, W-001, out of the four stored codes, and the
                // cookie check below confirms it.
                controller.AddBrowseHistory("W-004");
                Assert.Equal("W-002,W-003", codes(controller.GetBrowseHistory("W-004")));
                Assert.DoesNotContain("W-001", cookies["BrowseHistory"]);
                // An empty code throws ArgumentNullException rather than being ignored.
                Assert.Throws<ArgumentNullException>(() => controller.AddBrowseHistory(""));
            }
        }

        [Fact]
        public void RelatedProductsListAvailableAssociationsOfTheirKindInOrderUpToTheLimit()
        {
            SiteHost.Run(RelatedProductsListAvailableAssociationsOfTheirKindInOrderUpToTheLimitInSite);
        }

        private static void RelatedProductsListAvailableAssociationsOfTheirKindInOrderUpToTheLimitInSite()
        {
            using (new RequestContext())
            {
                var alsoLike = new YouMayAlsoLikeController();
                // Associations come back in their stored order, cut to the limit; W-004's list
                // holds only W-005.
                Assert.Equal(new[] { "W-002", "W-003" }, alsoLike.GetAssociatedProducts("W-001", 4).Items.Select(i => i.ProductCode));
                Assert.Equal(new[] { "W-002" }, alsoLike.GetAssociatedProducts("W-001", 1).Items.Select(i => i.ProductCode));
                Assert.Equal(new[] { "W-005" }, alsoLike.GetAssociatedProducts("W-004", 4).Items.Select(i => i.ProductCode));
                // A limit of 0 or 101 fails, as does an empty or unknown code.
                Assert.False(alsoLike.GetAssociatedProducts("W-001", 0).IsSuccess);
                Assert.False(alsoLike.GetAssociatedProducts("W-001", 101).IsSuccess);
                Assert.False(alsoLike.GetAssociatedProducts("", 4).IsSuccess);
                Assert.False(alsoLike.GetAssociatedProducts("W-999", 4).IsSuccess);

                // Accessories for W-004 are WouldLikeItem objects carrying a sale price; the cast
                // throws if another item type comes back.
                var accessories = new PersonalizationModuleController().GetAssociatedProducts("W-004", 4);
                Assert.Equal("£19.50", ((WouldLikeItem)accessories.Items.Single()).SalePrice);
                // With no associations of this kind, the result fails but Items is an empty list,
                // not null.
                var none = new PersonalizationModuleController().GetAssociatedProducts("W-002", 4);
                Assert.False(none.IsSuccess);
                Assert.Empty(none.Items);
            }
        }
    }
}
