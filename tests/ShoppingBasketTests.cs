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
        private const string BasketPage = "Templates/WineStore/Pages/ShoppingBasket.aspx?id=24";
        private const string PromotionCode = "ctl00$MainContentArea$PromotionControl$PromotionCode";
        private const string UpdateBasket = "ctl00$MainContentArea$UpdateBasket";

        [Fact]
        public void TheBasketPageListsTheLinesWithTotalsCheckoutLinkAndCrossSells()
        {
            SiteHost.Run(TheBasketPageListsTheLinesWithTotalsCheckoutLinkAndCrossSellsInSite);
        }

        private static void TheBasketPageListsTheLinesWithTotalsCheckoutLinkAndCrossSellsInSite()
        {
            var html = Member(Cart.DefaultName, "W-001", "W-001", "W-003").Get(BasketPage);

            Assert.Contains("Your basket (<span class=\"enoNumberItemBasket\">3</span> items)", html);
            Assert.Contains("href=\"/Templates/WineStore/Pages/WineDetail.aspx?id=1__CatalogPageProvider&amp;ec=W-001\">Ch", html);
            Assert.Contains("<td>Subtotal</td><td>£55.50</td>", html);
            Assert.Contains("<td>Discount</td><td>£3.90</td>", html);
            Assert.Contains("<td>Total</td><td>£51.60</td>", html);
            Assert.Contains("/Templates/WineStore/Pages/Checkout.aspx?id=25", html);
            Assert.Contains("ec=W-002\">Pauillac", html);
        }

        [Fact]
        public void UpdateBasketSetsQuantitiesAndAppliesOrRefusesAPromotionCode()
        {
            SiteHost.Run(UpdateBasketSetsQuantitiesAndAppliesOrRefusesAPromotionCodeInSite);
        }

        private static void UpdateBasketSetsQuantitiesAndAppliesOrRefusesAPromotionCodeInSite()
        {
            var member = Member(Cart.DefaultName, "W-001", "W-001", "W-003");
            var html = member.Get(BasketPage);
            var quantities = Regex.Matches(html, "name=\"([^\"]*\\$Quantity)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

            // A quantity that is not a positive whole number is left as it was.
            html = member.Post(UpdateBasket, PromotionCode, "WINE10", quantities[0], "0", quantities[1], "2");
            Assert.Contains("enoNumberItemBasket\">4<", html);
            Assert.Contains("<td>Discount</td><td>£10.71</td>", html);
            Assert.DoesNotContain("This promotion code is not valid.", html);

            html = member.Post(UpdateBasket, PromotionCode, "NOSUCHCODE");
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
            member.Get(BasketPage);

            var html = member.Post(member.Targets("Add to basket").Single());
            Assert.Contains("enoNumberItemBasket\">2<", html);
            Assert.Contains("<td>£19.50</td>", html);
            Assert.Contains("ec=W-002\">Pauillac", html);

            member.Post(member.Targets("Remove")[0]);
            html = member.Post(member.Targets("Remove").Single());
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
            var html = member.Get("Templates/WineStore/Pages/MyProfile/WishList.aspx?id=39");

            Assert.Contains("ec=W-002\">Pauillac", html);
            Assert.Contains("£42.00 £37.80 Save 10%", html);
            Assert.Contains("10% off all Bordeaux wines", html);
            Assert.Matches("class=\"rating\\d\\d\"", html);

            html = member.Post(member.Targets("Remove").Single());
            Assert.DoesNotContain("Pauillac", html);
            Assert.Contains("Your wish list is empty.", html);
        }

        /// <summary>A new member signed in, whose cart of this name holds one of each code given.</summary>
        private static Visitor Member(string cartName, params string[] codes)
        {
            var user = "shopper-" + Guid.NewGuid().ToString("N") + "@example.com";
            MembershipCreateStatus status;
            Membership.CreateUser(user, "Shopper123!", user, null, null, true, out status);
            using (var request = new RequestContext())
            {
                request.SignIn(user);
                var cart = new CartHelper(cartName);
                foreach (var code in codes) cart.AddEntry(CatalogContext.Current.GetCatalogEntry(code), 1);
            }
            return new Visitor(user);
        }

        /// <summary>A signed-in member's page requests, made inside the site's domain; form posts carry the last page's fields.</summary>
        private sealed class Visitor
        {
            private readonly SiteHost.Remote _site = new SiteHost.Remote();
            private readonly Dictionary<string, string> _cookies = new Dictionary<string, string>();
            private string _path;
            private string _html = string.Empty;

            public Visitor(string userName)
            {
                _cookies[FormsAuthentication.FormsCookieName] = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(userName, false, 30));
            }

            public string Get(string path)
            {
                _path = path;
                return Send(null);
            }

            /// <summary>The postback targets of the links with this text.</summary>
            public string[] Targets(string linkText)
            {
                return Regex.Matches(_html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\"[^>]*>" + linkText + "</a>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            }

            /// <summary>Posts the form back as a click on the target, with the fields given as name, value pairs changed.</summary>
            public string Post(string target, params string[] fields)
            {
                var form = new Dictionary<string, string>();
                foreach (Match input in Regex.Matches(_html, "<input(?![^>]*type=\"submit\")[^>]*>"))
                {
                    var name = Regex.Match(input.Value, "name=\"([^\"]*)\"");
                    var value = Regex.Match(input.Value, "value=\"([^\"]*)\"");
                    if (name.Success) form[HttpUtility.HtmlDecode(name.Groups[1].Value)] = HttpUtility.HtmlDecode(value.Groups[1].Value);
                }
                form["__EVENTTARGET"] = target;
                for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
                return Send(string.Join("&", form.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value))));
            }

            private string Send(string body)
            {
                int status;
                string[] setCookies;
                string location;
                _html = _site.Process(_path, body, string.Join("; ", _cookies.Select(c => c.Key + "=" + c.Value)), out status, out setCookies, out location);
                Assert.Equal(200, status);
                foreach (var pair in setCookies.Select(c => c.Split(';')[0].Split(new[] { '=' }, 2)).Where(p => p.Length == 2)) _cookies[pair[0].Trim()] = pair[1];
                return _html;
            }
        }
    }
}
