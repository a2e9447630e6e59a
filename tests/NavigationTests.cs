/*
 * Checks the site's navigation: home carousel, newest reviews, content pages with their menus and
 * footers, header commands, and the language and currency pickers. Most facts run a private body
 * through SiteHost.Run. The bodies fetch rendered HTML with a Visitor and check it with Regex or
 * string matches. The reviews and language-link checks call controllers directly inside a
 * RequestContext.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Services;
using EPiServer.Common;
using EPiServer.Common.Comments;
using EPiServer.Core;
using Mediachase.Commerce.Catalog.Managers;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class NavigationTests
    {
        [Fact]
        public void TheHomePageRollsItsCarouselSlidesInTheVisitorsLanguage()
        {
            SiteHost.Run(HomeCarousel);
        }

        private static void HomeCarousel()
        {
            // epslanguage=sv asks for the Swedish branch of the home page.
            var html = new Visitor().Get("Default.aspx?id=3&epslanguage=sv");

            // Collects every tabname value from the carousel's script data, in page order.
            var slides = Regex.Matches(html, "\"tabname\": \"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value);
            // The expected names are written HTML-encoded, as the page renders them.
            Assert.Equal(new[] { "R&#246;da viner", "Vita viner", "Provningar" }, slides);
            Assert.Contains("\"link\": \"/sv/6/\"", html);
        }

        [Fact]
        public void NewestReviewsShowAPendingReviewOnlyToItsAuthor()
        {
            SiteHost.Run(NewestReviews);
        }

        private static void NewestReviews()
        {
            // Wraps GetRecentReviews so that only the maximum varies; the handler, search service
            // and response group stay fixed.
            Func<int, IList<Objects.ProductRecentReview>> newest = max => new RecentReviewsController().GetRecentReviews(
                max, CommentHandler.Instance, new SearchProductService(), new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Nodes));
            using (new RequestContext())
            {
                var reviews = newest(3);
                // An anonymous request gets the three reviews in this order, each with its
                // product.
                Assert.Equal(new[] { "A fine introduction to Bordeaux", "Worth the wait", "Good value claret" }, reviews.Select(r => r.Header));
                Assert.Equal(new[] { "B-001", "W-002", "W-001" }, reviews.Select(r => r.Product.Code));
                // A maximum of zero gives an empty list, and null dependencies throw
                // ArgumentNullException.
                Assert.Empty(newest(0));
                Assert.Throws<ArgumentNullException>(() => new RecentReviewsController().GetRecentReviews(1, null, null, null));
            }
            using (var request = new RequestContext())
            {
                request.SignIn("anna@example.com");
                // The signed-in author also sees their own pending review.
                Assert.Contains(newest(3), r => r.Status == EntityStatus.Pending && r.Header == "Still a little closed");
            }
            using (var request = new RequestContext())
            {
                request.SignIn("member@bacchus.example");
                // Another signed-in member sees no pending reviews.
                Assert.DoesNotContain(newest(3), r => r.Status == EntityStatus.Pending);
            }
        }

        [Fact]
        public void ContentPagesShowTheirTextInTheMenuAndFootersOfThePageTree()
        {
            SiteHost.Run(ContentPages);
        }

        private static void ContentPages()
        {
            var visit = new Visitor();
            var html = visit.Get("Templates/WineStore/Pages/Standard.aspx?id=13");

            Assert.Equal(200, visit.Status);
            Assert.Contains("<h1>For companies</h1>", html);
            Assert.Contains("Open a company account", html);
            // The active menu entry is the section that holds this page, not the page itself.
            Assert.Matches("class=\" enoActive\">\\s*<a [^>]*>About us<", html);
            Assert.Contains(">Terms and conditions</a>", html);
            Assert.Contains("Copyright 2012 Wine Store", html);
            // The home page teaser repeats this page's heading and intro text and links to it.
            Assert.Matches("<h2>For companies</h2>\\s*Company accounts[^<]*<a href=\"/Templates/WineStore/Pages/Standard.aspx\\?id=13\">", visit.Get("Default.aspx?id=3"));
            // The other templates only need to render with a 200 status.
            foreach (var page in new[] { "Events.aspx?id=9", "ForumList.aspx?id=10", "ForumDetail.aspx?id=11" })
            {
                visit.Get("Templates/WineStore/Pages/" + page);
                Assert.Equal(200, visit.Status);
            }
        }

        [Fact]
        public void TheFootersPageListsStayAfterAPostBackThatStaysOnThePage()
        {
            var visit = new Visitor();
            // An empty quick search posts back to the same page; the footer page lists must still
            // render after it.
            var html = visit.Post("Default.aspx?id=3", "__EVENTTARGET", "", "ctl00$HeaderArea$MainMenu$QuickSearch$SearchText", "", "ctl00$HeaderArea$MainMenu$QuickSearch$SearchSubmitButton", "Search");

            Assert.Equal(200, visit.Status);
            Assert.Contains(">Terms and conditions</a>", html);
            Assert.Contains(">Wine guide</a>", html);
        }

        [Fact]
        public void TheMenuMarksOnlyTheCurrentSectionAndLeavesOutHiddenPages()
        {
            SiteHost.Run(MenuAndBreadcrumbs);
        }

        private static void MenuAndBreadcrumbs()
        {
            var listing = new Visitor().Get("Templates/WineStore/Pages/Listing.aspx?id=6");
            // Gathers the link text of every entry marked enoActive; only the section is marked,
            // not the page.
            var active = Regex.Matches(listing, "enoActive\">\\s*<a [^>]*>([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value);
            Assert.Equal(new[] { "Wines" }, active);
            Assert.Matches("Wine Store</a>\\s*/\\s*<a [^>]*>Wines</a>\\s*/\\s*Red wines", listing);
            // Hidden pages stay out of the menu.
            Assert.DoesNotContain(">Search result<", listing);
            Assert.DoesNotContain(">Footer<", listing);

            var home = new Visitor().Get("Default.aspx?id=3");
            Assert.Matches("enoActive\">\\s*<a [^>]*>Wine Store<", home);
        }

        [Fact]
        public void HeaderCommandsOfferLoginToVisitorsAndShowAMembersShortenedName()
        {
            SiteHost.Run(HeaderCommands);
        }

        private static void HeaderCommands()
        {
            var anonymous = new Visitor().Get("Templates/WineStore/Pages/Standard.aspx?id=12");
            Assert.Contains("Login.aspx?id=28&ReturnUrl=", anonymous);

            var member = new Visitor("anna@example.com").Get("Templates/WineStore/Pages/Standard.aspx?id=12");
            // The display name is cut to its first ten characters, so the full name never appears.
            Assert.Contains("Anna Schmi", member);
            Assert.DoesNotContain("Anna Schmidt", member);
            Assert.DoesNotContain("Login.aspx?id=28&ReturnUrl=", member);
        }

        [Fact]
        public void TheLanguagePickerReopensThePageInTheChosenLanguage()
        {
            SiteHost.Run(LanguageSwitch);
        }

        private static void LanguageSwitch()
        {
            var visit = new Visitor();
            visit.Get("Templates/WineStore/Pages/Listing.aspx?id=6");
            // Posts the language list as event target, with sv as its value.
            visit.PostBack("Templates/WineStore/Pages/Listing.aspx?id=6", "__EVENTTARGET", LanguageList, LanguageList, "sv");

            Assert.Equal(302, visit.Status);
            // The redirect goes to the language-prefixed friendly address of the same page.
            Assert.EndsWith("/sv/6/", visit.Location);
            Assert.Matches("Vinbutiken</a> / <a [^>]*>Wines</a> / R&#246;da viner", visit.Get("Templates/WineStore/Pages/Listing.aspx?id=6&epslanguage=sv"));
        }

        [Fact]
        public void TheLanguagePickerOffersOnlyThePagesBranchesAndKeepsTheQuery()
        {
            SiteHost.Run(LanguageRules);
        }

        private static void LanguageRules()
        {
            var whiteWines = new Visitor().Get("Templates/WineStore/Pages/Listing.aspx?id=7");
            // Reads option values only from the languageList select; page 7 exists in English
            // alone, so only en is offered.
            Assert.Equal(new[] { "en" }, Regex.Matches(Regex.Match(whiteWines, "languageList\"[\\s\\S]*?</select>").Value, "value=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value));

            using (new RequestContext("http://localhost/Templates/WineStore/Pages/Listing.aspx?id=6"))
            {
                var controller = new LanguagePickerController();
                var query = new NameValueCollection { { "id", "6" }, { "epslanguage", "en" }, { "colour", "Red" } };
                // The link keeps unrelated query values such as colour, takes the /sv/6/ path and
                // drops the old epslanguage.
                var link = controller.GetAbsoluteLink(new PageReference(6), query, "sv", "/Templates/WineStore/Pages/Listing.aspx?id=6");
                Assert.Contains("colour=Red", link);
                Assert.Contains("/sv/6/", link);
                Assert.DoesNotContain("epslanguage=en", link);
                // An empty language code throws, and an empty page reference gives no codes.
                Assert.Throws<ArgumentNullException>(() => controller.GetAbsoluteLink(new PageReference(6), query, "", "/"));
                Assert.Empty(controller.GetAllLanguageCodes(PageReference.EmptyReference));
            }
        }

        [Fact]
        public void TheCurrencyPickerShowsTheSessionsPricesInTheChosenCurrency()
        {
            SiteHost.Run(CurrencySwitch);
        }

        private static void CurrencySwitch()
        {
            var visit = new Visitor();
            visit.Get("Templates/WineStore/Pages/Listing.aspx?id=6");
            // Picks USD in the currency list; the choice holds for the session, so later pages
            // show dollar prices.
            visit.PostBack("Templates/WineStore/Pages/Listing.aspx?id=6", "__EVENTTARGET", CurrencySelect, CurrencySelect, "USD");
            Assert.Equal(302, visit.Status);

            var listing = visit.Get(visit.Location);
            Assert.Contains("<option selected=\"selected\" value=\"USD\">", listing);
            // The price facet shows its range in dollars together with its item count.
            Assert.Contains("$20 - $40</a> (2)", listing);
            Assert.DoesNotContain("£", listing);

            // The compare page reads its product list from this URL-encoded cookie.
            visit.Cookies["CompareProducts"] = HttpUtility.UrlEncode("Wine=1");
            Assert.Contains("<td>$30.48</td>", visit.Get("Templates/WineStore/Pages/ProductCompare.aspx?id=30"));
        }

        /// <summary>
        /// Unique names of the header pickers, used as both event target and field name in
        /// postbacks.
        /// </summary>
        private const string LanguageList = "ctl00$HeaderArea$headerCommands$languagePicker$languageList";
        private const string CurrencySelect = "ctl00$HeaderArea$headerCommands$currencyPicker$currencySelect";
    }
}
