/*
 * Tests catalogue browsing, faceted filtering, keyword search, quick search and product
 * comparison. Some checks call the services directly inside a RequestContext; others drive pages
 * through a Visitor, which posts WebForms postbacks by control name. The expected counts and codes
 * depend on the site's catalogue: the Red-Wines node holds B-001 and W-001 to W-003. The
 * control-name constants at the end belong to the quick-search box in the header menu.
 * Compare-list state travels in the CompareProducts cookie, so the compare-page test copies that
 * cookie from a service request into the Visitor.
 */
using System;
using System.Linq;
using System.Web;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Services;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class CatalogSearchTests
    {
        /// <summary>
        /// The listing page of the Red-Wines node. Some tests add a grape filter to this query
        /// string.
        /// </summary>
        private const string RedWinesUrl = "http://localhost/Templates/WineStore/Pages/Listing.aspx?id=6";

        private static string Translate(string key)
        {
            return Core.LanguageManager.Instance.Translate(key);
        }

        [Fact]
        public void TheListingServiceGivesTheNodesProductsOnePageAtATime()
        {
            SiteHost.Run(ListingPages);
        }

        private static void ListingPages()
        {
            using (new RequestContext(RedWinesUrl))
            {
                // The arguments are a start index and a count. Pages (0, 2) and (2, 2) together
                // cover the node's four products.
                var first = new SearchProductService().SearchProducts("Red-Wines", 0, 2, "en", null);
                var second = new SearchProductService().SearchProducts("Red-Wines", 2, 2, "en", null);

                Assert.True(first.IsSuccess);
                Assert.Equal(4, first.ProductCount);
                Assert.Equal("4 products", first.CatalogNodeMessage);
                Assert.Equal(2, first.Items.Count());
                // Both pages are merged and sorted before the comparison, so the check does not
                // depend on the order in which products come back.
                Assert.Equal(new[] { "B-001", "W-001", "W-002", "W-003" }, first.Items.Concat(second.Items).Select(p => p.Code).OrderBy(c => c));
                Assert.Equal("£19.50", first.Items.Single(p => p.Code == "W-001").ListPrice);
            }
        }

        [Fact]
        public void TheListingPageShowsTheNodesFacetsAndASelectedFilterNarrowsThem()
        {
            SiteHost.Run(Facets);
        }

        private static void Facets()
        {
            var visit = new Visitor();
            // The facet link shows its count in brackets. Here three of the node's products are
            // red.
            Assert.Contains(">Red</a> (3)", visit.Get("Templates/WineStore/Pages/Listing.aspx?id=6"));
            var filtered = visit.Get("Templates/WineStore/Pages/Listing.aspx?id=6&grape=Merlot");
            // A filter in the query string is listed as selected, with a Remove link back to the
            // unfiltered listing URL.
            Assert.Matches("Grape: Merlot <a href=\"[^\"]*Listing.aspx\\?id=6\">Remove</a>", filtered);
            Assert.Contains(">Red</a> (1)", filtered);

            using (new RequestContext(RedWinesUrl))
            {
                // Filters can also be passed as a JSON object of group key to value. The selected
                // filters list each one as key=value.
                var facets = new FacetedBrowsingService().List("{\"country\":\"Italy\"}", "Red-Wines", 11);
                Assert.Equal("country=Italy", string.Join(",", facets.SelectedFilters.Select(f => f.GroupKey + "=" + f.Key)));
                Assert.Equal(1, facets.Facets.Single(g => g.GroupName == "Colour").Items.Single().Count);
                // The same JSON filter narrows the product search, leaving only the one Italian
                // wine.
                Assert.Equal(new[] { "W-003" }, new SearchProductService().SearchProducts("Red-Wines", 0, 6, "en", "{\"country\":\"Italy\"}").Items.Select(p => p.Code));
            }
        }

        [Fact]
        public void AFilterResetToEmptyIsDroppedFromTheListing()
        {
            SiteHost.Run(FilterReset);
        }

        private static void FilterReset()
        {
            using (new RequestContext(RedWinesUrl + "&grape=Merlot"))
            {
                Assert.Equal(1, new SearchProductService().SearchProducts("Red-Wines", 0, 6, "en", null).ProductCount);
                // The request URL carries grape=Merlot, which limits the listing to 1 product. A
                // JSON filter that sets grape to an empty string overrides it, and all 4 products
                // come back.
                Assert.Equal(4, new SearchProductService().SearchProducts("Red-Wines", 0, 6, "en", "{\"grape\":\"\"}").ProductCount);
            }
        }

        [Fact]
        public void ANodeWithoutProductsAndAKeywordWithoutHitsGiveTheEmptyMessage()
        {
            SiteHost.Run(EmptyResults);
        }

        private static void EmptyResults()
        {
            using (new RequestContext())
            {
                var service = new SearchProductService();
                // Each search here is empty: a node without products, an unknown node, a null
                // node, a keyword without hits and an empty keyword. All of them must still
                // succeed and show the translated empty message.
                foreach (var result in new[] { service.SearchProducts("Loire", 0, 6, "en", null), service.SearchProducts("No-Such-Node", 0, 6, "en", null),
                                               service.SearchProducts(null, 0, 6, "en", null), service.SearchProductsByKeyword(0, 6, "en", "zzzz"), service.SearchProductsByKeyword(0, 6, "en", "") })
                {
                    Assert.True(result.IsSuccess);
                    Assert.Empty(result.Items);
                    Assert.Equal(0, result.ProductCount);
                    Assert.Equal(Translate("/WineStore/Service/NoProductInCatalog"), result.CatalogNodeMessage);
                }
                // The combined site search succeeds with zero totals when nothing matches.
                var all = new SearchService().SearchAllByKeyword(0, 6, "en", "zzzz");
                Assert.True(all.IsSuccess);
                Assert.Equal(0, all.TotalCount);
                Assert.Empty(all.SearchAllItems);
            }
        }

        [Fact]
        public void SiteSearchMixesProductsReviewsAndPagesWithTheirCounts()
        {
            SiteHost.Run(SearchAll);
        }

        private static void SearchAll()
        {
            using (new RequestContext())
            {
                var result = new SearchService().SearchAllByKeyword(0, 10, "en", "Bordeaux");

                // For Bordeaux, the total of 4 is 2 products + 1 review + 1 CMS page.
                Assert.Equal(new[] { 4, 2, 1, 1 }, new[] { result.TotalCount, result.ProductCount, result.ReviewCount, result.CmsPagesCount });
                // The mixed list is ordered product, review, page, product. Each item fills
                // exactly one of Product, Review or CmsPage.
                Assert.Equal(new[] { "P", "R", "C", "P" }, result.SearchAllItems.Select(i => i.Product != null ? "P" : i.Review != null ? "R" : "C"));
                Assert.Equal("A fine introduction to Bordeaux", result.SearchAllItems.ElementAt(1).Review.Header);
                Assert.Equal("Red wines", result.SearchAllItems.ElementAt(2).CmsPage.Title);
            }
        }

        [Fact]
        public void EachSearchKindFindsItsOwnMatchesAndTheMixedListPagesInTurn()
        {
            SiteHost.Run(SearchKinds);
        }

        private static void SearchKinds()
        {
            using (new RequestContext())
            {
                var search = new SearchService();
                // Spaces around the keyword are trimmed before matching.
                Assert.Equal(new[] { "W-004" }, new SearchProductService().SearchProductsByKeyword(0, 6, "en", "  Chablis ").Items.Select(p => p.Code));
                Assert.Equal(new[] { "Good value claret" }, search.SearchReview(0, 6, "office").Items.Select(r => r.Header));
                Assert.Equal(new[] { "Corporate customers" }, search.SearchPagesByKeyword("office", 0, 6).Items.Select(p => p.Title));

                // The mixed list pages from start index 1 with a count of 2, so it keeps the
                // review and the page from the full list.
                var window = search.SearchAllByKeyword(1, 2, "en", "Bordeaux");
                Assert.Equal(new[] { "R", "C" }, window.SearchAllItems.Select(i => i.Review != null ? "R" : i.CmsPage != null ? "C" : "P"));
                // A count of -1 returns only the counts, and the item list is null.
                var countsOnly = search.SearchAllByKeyword(0, -1, "en", "Bordeaux");
                Assert.Equal(4, countsOnly.TotalCount);
                Assert.Null(countsOnly.SearchAllItems);

                // A page size of 0 or a negative start index makes the page search unsuccessful.
                // For reviews, a negative start throws instead.
                Assert.False(search.SearchPagesByKeyword("office", 0, 0).IsSuccess);
                Assert.False(search.SearchPagesByKeyword("office", -1, 6).IsSuccess);
                Assert.Throws<ArgumentOutOfRangeException>(() => search.SearchReview(-1, 6, "office"));
                Assert.Equal(0, search.SearchAllByKeyword(0, 6, "en", "").TotalCount);
                // A keyword that is only a space finds no pages.
                Assert.Empty(search.SearchPagesByKeyword(" ", 0, 6).Items);
            }
        }

        [Fact]
        public void AQuickSearchCountsThePhraseAndOpensTheSearchResultPage()
        {
            SiteHost.Run(QuickSearch);
        }

        private static void QuickSearch()
        {
            var visit = new Visitor();
            visit.Get("Default.aspx?id=3");
            // The quick-search postback sends the typed text and the search button's value. An
            // empty __EVENTTARGET lets the button fire the search.
            visit.PostBack("Default.aspx?id=3", "__EVENTTARGET", "", SearchText, "Rioja Château", SearchButton, "Search");

            Assert.Equal(302, visit.Status);
            // The phrase is URL-encoded in UTF-8: the space becomes + and â becomes %c3%a2.
            Assert.Equal("/23/?search=Rioja+Ch%c3%a2teau", visit.Location);
            visit.Get(visit.Location);
            Assert.Equal(200, visit.Status);
            // The searched phrase now appears among the popular searches. Its text is HTML-encoded
            // as &#226;.
            Assert.Contains("<option value=\"Rioja Château\">Rioja Ch&#226;teau</option>", visit.Get("Default.aspx?id=3"));
        }

        [Fact]
        public void QuickSearchIgnoresBlankAndPlaceholderPhrasesAndListsTheMostUsedFirst()
        {
            SiteHost.Run(QuickSearchRules);
        }

        private static void QuickSearchRules()
        {
            // This returns a phrase's hit count. SingleOrDefault gives 0 when the phrase is not
            // listed.
            Func<string, int> hits = phrase => new QuickSearchController().GetPopularSearchPhrases().Where(t => t.Name == phrase).Select(t => t.TagItemsCount).SingleOrDefault();
            var visit = new Visitor();
            foreach (var phrase in new[] { "   ", "search for WINE" })
            {
                visit.Get("Default.aspx?id=3");
                visit.PostBack("Default.aspx?id=3", "__EVENTTARGET", "", SearchText, phrase, SearchButton, "Search");
                // A blank phrase, or the box's placeholder text in any case, leads to no redirect.
                // The page simply renders again with status 200.
                Assert.Equal(200, visit.Status);
            }
            // Firing the popular-searches list with its own label as the value must not record
            // that label as a phrase.
            visit.PostBack("Default.aspx?id=3", "__EVENTTARGET", PopularSearches, PopularSearches, "Popular searches");
            Assert.Equal(200, visit.Status);
            Assert.DoesNotContain(new QuickSearchController().GetPopularSearchPhrases(), t => t.Name.Trim().Length == 0 || t.Name.Equals("Popular searches", StringComparison.OrdinalIgnoreCase) || t.Name.Equals("Search for wine", StringComparison.OrdinalIgnoreCase));

            var controller = new QuickSearchController();
            // A phrase of spaces alone is rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => controller.AddPopularSearchPhrase("  "));
            var bordeaux = hits("Bordeaux");
            // The phrase is trimmed before it is counted, so " Bordeaux " adds one hit to
            // Bordeaux. Bordeaux is then the single most used phrase.
            controller.AddPopularSearchPhrase(" Bordeaux ");
            Assert.Equal(bordeaux + 1, hits("Bordeaux"));
            Assert.Equal("Bordeaux", controller.GetPopularSearchPhrases(1).Single().Name);
        }

        [Fact]
        public void TheCompareListTakesAtMostFourProductsOfOneKindAndRemovesOne()
        {
            SiteHost.Run(CompareLimit);
        }

        private static void CompareLimit()
        {
            using (new RequestContext())
            {
                var service = new CompareProductService();
                // Adding W-001 a second time still succeeds and leaves four products in the list.
                foreach (var code in new[] { "W-001", "W-002", "W-003", "W-004", "W-001" }) Assert.True(service.AddToCompareList(code).IsSuccess);

                var fifth = service.AddToCompareList("W-005");
                Assert.False(fifth.IsSuccess);
                // The fifth W product is refused with the translated maximum message filled with
                // 4, and it is not added.
                Assert.Equal(string.Format(Translate("/WineStore/Service/MaximumReached"), 4), fifth.Message);
                Assert.False(service.IsInCompareList("W-005").IsSuccess);
                // B-001 is accepted even though the list already holds four W products.
                Assert.True(service.AddToCompareList("B-001").IsSuccess);
                // The compare list is also shown in search results through IsInCompareList.
                Assert.True(new SearchProductService().SearchProducts("Red-Wines", 0, 6, "en", null).Items.Single(p => p.Code == "W-002").IsInCompareList);
                // An unknown code and an empty code give the same no-such-product message.
                foreach (var code in new[] { "W-999", "" }) Assert.Equal(Translate("/WineStore/Service/NoSuchProduct"), service.AddToCompareList(code).Message);

                Assert.True(service.RemoveFromCompareList("W-001").IsSuccess);
                Assert.False(service.IsInCompareList("W-001").IsSuccess);
            }
        }

        [Fact]
        public void TheComparePageTabulatesFeaturesFlagsEqualValuesAndRemovesProducts()
        {
            SiteHost.Run(ComparePage);
        }

        private static void ComparePage()
        {
            string cookie;
            using (var request = new RequestContext())
            {
                new CompareProductService().AddToCompareList("W-001");
                new CompareProductService().AddToCompareList("W-002");
                // The compare list is read from the response's CompareProducts cookie so that the
                // Visitor can send the same list to the page.
                cookie = request.Context.Response.Cookies["CompareProducts"].Value;
            }
            var visit = new Visitor();
            visit.Cookies["CompareProducts"] = cookie;
            var html = visit.Get("Templates/WineStore/Pages/ProductCompare.aspx?id=30");

            Assert.Contains(">Pauillac Réserve 2012</a>", html);
            // The first table row has an empty header cell followed by the product images.
            Assert.Matches("<tr>\\s*<th></th>\\s*<td><img", html);
            // A feature row whose values are equal for every product, such as Colour, carries the
            // enoCompareSameProperty class. A row with differing values, such as Vintage, does
            // not.
            Assert.Matches("<tr class=\"[^\"]*enoCompareSameProperty\">\\s*<th>Colour</th>\\s*<td>Red</td><td>Red</td>", html);
            Assert.Matches("<tr class=\"[^\"]*\">\\s*<th>Vintage</th>\\s*<td>2015</td><td>2012</td>", html);
            Assert.DoesNotMatch("enoCompareSameProperty\">\\s*<th>Vintage", html);

            // The postback targets the remove control of one product summary. The page answers
            // with a redirect, and only Château Lamarque is left.
            visit.PostBack("Templates/WineStore/Pages/ProductCompare.aspx?id=30", "__EVENTTARGET", "ctl00$MainContentArea$wineCompare$RepeaterProductSummary$ctl01$ctl00");
            Assert.Equal(302, visit.Status);
            html = visit.Get("Templates/WineStore/Pages/ProductCompare.aspx?id=30");
            Assert.Contains(">Château Lamarque Haut-Médoc 2015</a>", html);
            Assert.DoesNotContain(">Pauillac Réserve 2012</a>", html);

            // The clear button empties the list, and the page then shows its empty message.
            visit.PostBack("Templates/WineStore/Pages/ProductCompare.aspx?id=30", "__EVENTTARGET", "ctl00$MainContentArea$wineCompare$ClearCompareButton");
            Assert.Contains("No products to compare.", visit.Get("Templates/WineStore/Pages/ProductCompare.aspx?id=30"));
        }

        private const string SearchText = "ctl00$HeaderArea$MainMenu$QuickSearch$SearchText";
        private const string SearchButton = "ctl00$HeaderArea$MainMenu$QuickSearch$SearchSubmitButton";
        private const string PopularSearches = "ctl00$HeaderArea$MainMenu$QuickSearch$PopularSearches";
    }
}
