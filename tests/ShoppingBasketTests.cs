/*
 * Exercises the shopping basket, the cart and mini-cart services, and the wish list as a signed-in
 * member would use them. Member creates a fresh membership user, fills a named cart for it inside
 * a RequestContext, and returns a Visitor signed in as that user. Page steps then go through Get,
 * which loads a page, and Click, which posts the Visitor's last page back with an event target and
 * extra fields; both assert a 200 answer. Targets reads postback target ids from the links on the
 * last page by their text, so a Click must follow a Get or Click of the same page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Website.Helpers;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class ShoppingBasketTests
    {
        /// <summary>
        /// Page paths carry their page ids; the two field names below are the UniqueIDs of controls
        /// on the basket page.
        /// </summary>
        private const string BasketPage = "Templates/WineStore/Pages/ShoppingBasket.aspx?id=24";
        private const string WishListPage = "Templates/WineStore/Pages/MyProfile/WishList.aspx?id=39";
        private const string PromotionCode = "ctl00$MainContentArea$PromotionControl$PromotionCode";
        private const string UpdateBasket = "ctl00$MainContentArea$UpdateBasket";

        [Fact]
        public void TheBasketPageListsTheLinesWithTotalsCheckoutLinkAndCrossSells()
        {
            SiteHost.Run(TheBasketPageListsTheLinesWithTotalsCheckoutLinkAndCrossSellsInSite);
        }

        private static void TheBasketPageListsTheLinesWithTotalsCheckoutLinkAndCrossSellsInSite()
        {
            // Two W-001 and one W-003, each added with quantity one.
            var html = Get(Member(Cart.DefaultName, "W-001", "W-001", "W-003"), BasketPage);

            Assert.Contains("Your basket (<span class=\"enoNumberItemBasket\">3</span> items)", html);
            Assert.Contains("href=\"/Templates/WineStore/Pages/WineDetail.aspx?id=1__CatalogPageProvider&amp;ec=W-001\">Ch", html);
            // Worked numbers: 2 × £19.50 + £16.50 = £55.50. The discount is 10% of the £39.00 of
            // W-001, which is £3.90, leaving £51.60.
            Assert.Contains("<td>Subtotal</td><td>£55.50</td>", html);
            Assert.Contains("<td>Discount</td><td>£3.90</td>", html);
            Assert.Contains("<td>Total</td><td>£51.60</td>", html);
            Assert.Contains("href=\"/25/\"", html);
            // The cross-sell offers W-002.
            Assert.Contains("ec=W-002\">Pauillac", html);
        }

        [Fact]
        public void AVisitorsScriptAddsToTheCartOverHttpAndTheMiniCartShowsIt()
        {
            SiteHost.Run(AVisitorsScriptAddsToTheCartOverHttpAndTheMiniCartShowsItInSite);
        }

        private static void AVisitorsScriptAddsToTheCartOverHttpAndTheMiniCartShowsItInSite()
        {
            var visitor = new Visitor();
            visitor.Get("Default.aspx");
            // The first GET gives the Visitor its session, and this JSON call adds two W-001 to
            // that Visitor's cart.
            Assert.Contains("\"IsSuccess\":true", visitor.Call("Services/CartService.svc/AddToCart", "{ \"productCode\" : \"W-001\" , \"quantity\" : 2 }"));
            Assert.Equal(200, visitor.Status);
            Assert.Contains("\"ItemCount\":2", visitor.Get("Services/MiniCartService.svc/ObtainMiniCartContent"));
            // A new Visitor has its own, empty cart.
            Assert.Contains("\"ItemCount\":0", new Visitor().Get("Services/MiniCartService.svc/ObtainMiniCartContent"));
        }

        [Fact]
        public void UpdateBasketSetsQuantitiesAndAppliesOrRefusesAPromotionCode()
        {
            SiteHost.Run(UpdateBasketSetsQuantitiesAndAppliesOrRefusesAPromotionCodeInSite);
        }

        private static void UpdateBasketSetsQuantitiesAndAppliesOrRefusesAPromotionCodeInSite()
        {
            var member = Member(Cart.DefaultName, "W-001", "W-001", "W-003");
            var html = Get(member, BasketPage);
            // Collects the quantity text boxes' field names in page order; as the totals below
            // show, the first belongs to the W-001 line and the second to W-003.
            var quantities = Regex.Matches(html, "name=\"([^\"]*\\$Quantity)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

            // A quantity that is not a positive whole number is left as it was.
            html = Click(member, BasketPage, UpdateBasket, PromotionCode, "WINE10", quantities[0], "0", quantities[1], "2");
            // W-001 stays at 2, since 0 is refused, and W-003 goes to 2, which makes 4 items. The
            // subtotal is £72.00; taking off the £3.90 Bordeaux discount leaves £68.10, and 10% of
            // that, £6.81, brings the discount to £10.71.
            Assert.Contains("enoNumberItemBasket\">4<", html);
            Assert.Contains("<td>Discount</td><td>£10.71</td>", html);
            Assert.DoesNotContain("This promotion code is not valid.", html);

            // An unknown code shows the message, and the discount falls back to the £3.90
            // promotion alone, so the earlier code no longer applies.
            html = Click(member, BasketPage, UpdateBasket, PromotionCode, "NOSUCHCODE");
            Assert.Contains("This promotion code is not valid.", html);
            Assert.Contains("<td>Discount</td><td>£3.90</td>", html);
        }

        [Fact]
        public void CrossSellAddsToTheBasketAndRemovingEveryLineHidesTheButtons()
        {
            SiteHost.Run(CrossSellAddsToTheBasketAndRemovingEveryLineHidesTheButtonsInSite);
        }

        private static void CrossSellAddsToTheBasketAndRemovingEveryLineHidesTheButtonsInSite()
        {
            var member = Member(Cart.DefaultName, "W-003");
            Get(member, BasketPage);

            // The single cross-sell link adds its product. The basket then holds two items and a
            // £19.50 line, and W-002 is offered next.
            var html = Click(member, BasketPage, Targets(member, "Add to basket").Single());
            Assert.Contains("enoNumberItemBasket\">2<", html);
            Assert.Contains("<td>£19.50</td>", html);
            Assert.Contains("ec=W-002\">Pauillac", html);

            // Targets reads the page returned by the last Click, so after the first removal only
            // one Remove link is left.
            Click(member, BasketPage, Targets(member, "Remove")[0]);
            html = Click(member, BasketPage, Targets(member, "Remove").Single());
            // With no lines left, the update and checkout buttons and the promotion field are not
            // rendered.
            Assert.Contains("enoNumberItemBasket\">0<", html);
            Assert.DoesNotContain("Update basket", html);
            Assert.DoesNotContain("Go to checkout", html);
            Assert.DoesNotContain(PromotionCode, html);
        }

        [Fact]
        public void TheWishListPageShowsPricesAndPromotionsAndRemovesAProduct()
        {
            SiteHost.Run(TheWishListPageShowsPricesAndPromotionsAndRemovesAProductInSite);
        }

        private static void TheWishListPageShowsPricesAndPromotionsAndRemovesAProductInSite()
        {
            var member = Member(CartHelper.WishListName, "W-002");
            var html = Get(member, WishListPage);

            Assert.Contains("ec=W-002\">Pauillac", html);
            // Price, sale price and saving are shown together: 10% off £42.00 is £37.80.
            Assert.Contains("£42.00 £37.80 Save 10%", html);
            Assert.Contains("10% off all Bordeaux wines", html);
            Assert.Matches("class=\"rating\\d\\d\"", html);

            html = Click(member, WishListPage, Targets(member, "Remove").Single());
            Assert.DoesNotContain("Pauillac", html);
            Assert.Contains("Your wish list is empty.", html);
        }

        /// <summary>A new member signed in, whose cart of this name holds one of each code given.</summary>
        private static Visitor Member(string cartName, params string[] codes)
        {
            // A GUID in the user name gives each test its own member and cart.
            var user = "shopper-" + Guid.NewGuid().ToString("N") + "@example.com";
            MembershipCreateStatus status;
            // The true argument creates the account approved, so it can sign in at once.
            Membership.CreateUser(user, "Shopper123!", user, null, null, true, out status);
            // The cart is filled inside a signed-in RequestContext so that it belongs to the new
            // user; that context is disposed before the Visitor makes any request.
            using (var request = new RequestContext())
            {
                request.SignIn(user);
                var cart = new CartHelper(cartName);
                foreach (var code in codes) cart.AddEntry(CatalogContext.Current.GetCatalogEntry(code), 1);
            }
            return new Visitor(user);
        }

        /// <summary>The member's page, which must answer 200.</summary>
        private static string Get(Visitor member, string path)
        {
            var html = member.Get(path);
            Assert.Equal(200, member.Status);
            return html;
        }

        /// <summary>Posts the member's last page back as a click on the target, with these name, value pairs; it must answer 200.</summary>
        private static string Click(Visitor member, string path, string target, params string[] fields)
        {
            // __EVENTTARGET comes first, followed by the caller's name and value pairs.
            var html = member.PostBack(path, new[] { "__EVENTTARGET", target }.Concat(fields).ToArray());
            Assert.Equal(200, member.Status);
            return html;
        }

        /// <summary>The postback targets of the links with this text.</summary>
        private static string[] Targets(Visitor member, string linkText)
        {
            // The pattern matches the HTML-encoded quotes of __doPostBack calls with an empty
            // argument. linkText is put into the pattern as it is, so it must hold no regex
            // metacharacters.
            return Regex.Matches(member.Html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\"[^>]*>" + linkText + "</a>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }
    }
}
