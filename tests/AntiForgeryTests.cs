/*
 * Exercises the anti-forgery token kept by AntiForgeryHelper.Instance. One test shows a service
 * call running only when the tokenKey cookie matches the session's current token, and a successful
 * call replacing that token. Another visits pages as a remote browser and checks that each session
 * gets its own token in the tokenKey cookie, kept across requests. A last check shows that
 * validation fails while the session holds no token at all.
 */
using System;
using System.Linq;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.Services;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class AntiForgeryTests
    {
        [Fact]
        public void ValidTokenRunsTheCallAndRenewsTheToken_WrongMissingOrSpentTokenDoesNot()
        {
            SiteHost.Run(ValidTokenRunsTheCallAndRenewsTheToken_WrongMissingOrSpentTokenDoesNotInSite);
        }

        private static void ValidTokenRunsTheCallAndRenewsTheToken_WrongMissingOrSpentTokenDoesNotInSite()
        {
            using (var request = new RequestContext())
            {
                request.SignIn("member@bacchus.example");
                var service = new RecentReviewsService();
                var page = new ProductHelper().GetProductGuid("W-004");
                Func<RecentReviewsResult> post = () => service.PostComment("4", page, "Flinty", "Oyster shell and lemon.");
                // A token is issued for the session before any cookie is set. The first post
                // therefore tests a request with no cookie against a session that does hold a
                // token.
                var issued = AntiForgeryHelper.Instance.GenerateTokenKey();

                // With no cookie, the call is refused and the result carries an empty TokenKey.
                var refused = post();
                Assert.Equal(string.Empty, refused.TokenKey);
                Assert.False(refused.IsSuccess);

                // A wrong cookie is also refused, and nothing is posted. The result still hands
                // back the session's current token, which is the one issued above.
                request.SetCookie("tokenKey", "forged");
                refused = post();
                Assert.Equal(issued, refused.TokenKey);
                Assert.False(refused.IsSuccess);
                Assert.Empty(service.GetRecentReviews("W-004", true).Items);

                request.SetCookie("tokenKey", issued);
                var posted = post();
                Assert.True(posted.IsSuccess);
                // A good token is spent by the call. The result carries a new token, and that new
                // token becomes the helper's current one.
                Assert.NotEqual(issued, posted.TokenKey);
                Assert.Equal(posted.TokenKey, AntiForgeryHelper.Instance.CurrentTokenKey);
                var review = service.GetRecentReviews("W-004", true).Items.Single();

                // The cookie still holds the spent token, so the delete is refused. Only after the
                // cookie is updated to the renewed token does the same call succeed.
                Assert.False(service.DeleteReview(review.Id).IsSuccess);
                request.SetCookie("tokenKey", posted.TokenKey);
                Assert.True(service.DeleteReview(review.Id).IsSuccess);
            }
        }

        [Fact]
        public void EveryPageHandsTheSessionsTokenOnInTheTokenKeyCookie()
        {
            SiteHost.Run(EveryPageHandsTheSessionsTokenOnInTheTokenKeyCookieInSite);
        }

        private static void EveryPageHandsTheSessionsTokenOnInTheTokenKeyCookieInSite()
        {
            var site = new SiteHost.Remote();
            Func<string, string, string[]> visit = (path, cookies) =>
            {
                int status;
                string[] setCookies;
                string location;
                site.Process(path, null, cookies, out status, out setCookies, out location);
                // Only the name=value part of each Set-Cookie header is kept, so the attributes
                // after the first semicolon are dropped. This lets whole cookies be compared and
                // sent back.
                return setCookies.Select(c => c.Split(';')[0]).ToArray();
            };
            // The first visit sends no cookies, so the response must set both the session cookie
            // and a non-empty tokenKey.
            var first = visit("Default.aspx?id=3", string.Empty);
            var token = first.Single(c => c.StartsWith("tokenKey="));
            Assert.True(token.Length > "tokenKey=".Length);
            var session = first.Single(c => c.StartsWith("ASP.NET_SessionId="));
            // Sending back the session and token cookies on another page yields the same token
            // again, so the token lasts for the session.
            Assert.Equal(token, visit("Templates/WineStore/Pages/Listing.aspx?id=6", session + "; " + token).Single(c => c.StartsWith("tokenKey=")));
            // A fresh visit without cookies starts a new session, and that session receives a
            // different token.
            Assert.NotEqual(token, visit("Default.aspx?id=3", string.Empty).Single(c => c.StartsWith("tokenKey=")));
        }

        [Fact]
        public void EmptySessionTokenRejectsEvenAnEmptyValue()
        {
            SiteHost.Run(EmptySessionTokenRejectsEvenAnEmptyValueInSite);
        }

        private static void EmptySessionTokenRejectsEvenAnEmptyValueInSite()
        {
            using (new RequestContext())
            {
                // No token has been generated in this request. Even an empty value must not match
                // the empty token, so the check fails.
                Assert.False(AntiForgeryHelper.Instance.IsValid(string.Empty));
            }
        }
    }
}
