/*
 * Drives the review features through their services as different users: posting, rating, listing,
 * reporting and deleting product reviews, region comment lists, cached queries, search, the
 * syndication feed and the clean-up job. Each scenario runs in a static method given to
 * SiteHost.Run, and each RequestContext opened inside it is one user's request. The Visitor helper
 * signs that user in and gives the tokenKey cookie its first value. Calls that change reviews
 * return a fresh token key, which Renew writes back to the cookie before the next such call in the
 * same context. Post finds the new review's id by its header, so every test uses headers unique to
 * its product and deletes what it posted.
 */
using System;
using System.Linq;
using System.ServiceModel.Syndication;
using EPiServer.Business.Commerce.DynamicEntities;
using EPiServer.Business.Commerce.Services;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.Services;
using EPiServer.Common;
using EPiServer.Common.Comments;
using EPiServer.Common.Security;
using EPiServer.Common.Settings;
using EPiServer.Common.Tags;
using Mediachase.Commerce.Catalog.Managers;
using Xunit;
using Comment = EPiServer.Common.Comments.Comment;

namespace EPiServer.Business.WineStore.Tests
{
    /// <summary>
    /// Product reviews, region comments, review search, the reviews feed, the comment cache and the clean-up job. Reviews
    /// posted here wait for approval (only their author and administrators see them) and are removed again.
    /// </summary>
    public class ReviewsTests
    {
        /// <summary>
        /// This member account acts as an ordinary signed-in shopper, and it owns one of the seeded
        /// W-001 reviews, as the ownership flags in ReviewList show.
        /// </summary>
        private const string Member = "member@bacchus.example";

        /// <summary>A visitor (anonymous for null) whose tokenKey cookie holds the session's token, as the page gives it.</summary>
        private static RequestContext Visitor(string userName)
        {
            var request = new RequestContext();
            // A null name leaves the request anonymous.
            if (userName != null) request.SignIn(userName);
            request.SetCookie("tokenKey", AntiForgeryHelper.Instance.GenerateTokenKey());
            return request;
        }

        private static RecentReviewsResult Renew(RequestContext request, RecentReviewsResult result)
        {
            // Writes the token key returned by the call back into the cookie, so the next call in
            // the same context sends the newest key. The result passes through unchanged, so calls
            // can be wrapped inline.
            request.SetCookie("tokenKey", result.TokenKey);
            return result;
        }

        private static ProductReviewResult Renew(RequestContext request, ProductReviewResult result)
        {
            // The same as the overload above, for product-review results.
            request.SetCookie("tokenKey", result.TokenKey);
            return result;
        }

        private static int Post(RequestContext request, int entryId, string code, string header, string body)
        {
            var service = new RecentReviewsService();
            // PostComment takes the entry id as a string together with the product's GUID; a
            // failed post stops the test here.
            Assert.True(Renew(request, service.PostComment(entryId.ToString(), new ProductHelper().GetProductGuid(code), header, body)).IsSuccess);
            // Passing true asks for every review, pending ones included, so the new pending review
            // can be found. Single throws if the header is not unique for this product.
            return service.GetRecentReviews(code, true).Items.Single(r => r.Header == header).Id;
        }

        [Fact]
        public void AShopperPostsAReviewThatWaitsForApprovalTaggedWithTheProductsRegion()
        {
            SiteHost.Run(PostReview);
        }

        private static void PostReview()
        {
            using (var member = Visitor(Member))
            {
                var id = Post(member, 1, "W-001", "Lovely cedar", "Decanted an hour ahead; it opened up beautifully.");
                // The author sees her own pending review, marked IsPending.
                Assert.True(new RecentReviewsService().GetRecentReviews("W-001", true).Items.Single(r => r.Id == id).IsPending);
                // The review is tagged with the catalog node of W-001's region, node 7, which is
                // the node whose comment list RegionComments reads.
                Assert.Equal(new[] { "catalognodeid_7" }, CommentHandler.Instance.GetComment(id).EntityTags.Select(t => t.Tag.Name));
                // A comment on an entity built from an empty GUID and entry 99 has no product
                // behind it. The member's profile list skips it, and it is removed directly
                // through CommentHandler.
                var gone = CommentHandler.Instance.AddComment(new Comment(ProductEntityHandler.GetProductEntity(Guid.Empty, 99), "Sold out", "Gone.", new UserAuthor(DefaultSecurity.CurrentUser)));
                Assert.DoesNotContain(gone.ID, new RecentReviewsService().GetMyProfileReviews(true, "en").Items.Select(r => r.Id));
                CommentHandler.Instance.RemoveComment(gone);
                // Deleting through the service also shows that the author may delete her own
                // review.
                Assert.True(Renew(member, new RecentReviewsService().DeleteReview(id)).IsSuccess);
            }
        }

        [Fact]
        public void AMembersRatingShowsWithHerReviewAndARatingAgainReplacesIt()
        {
            SiteHost.Run(ReviewAndRate);
        }

        private static void ReviewAndRate()
        {
            // Ratings are stored against the product GUID as a string, together with the entry id.
            var page = new ProductHelper().GetProductGuid("W-005").ToString();
            using (var member = Visitor(Member))
            {
                var id = Post(member, 5, "W-005", "Zesty", "Lime and cut grass.");
                // A rating of 4 shows on the member's review as "40", ten times the value.
                new ProductRating().SetRatingValue(page, 5, 4);
                Assert.Equal("40", new RecentReviewsService().GetRecentReviews("W-005", true).Items.Single(r => r.Id == id).RatingValue);
                // A second rating by the same member replaces the first rather than adding to it.
                // The rounded rating is therefore "20", not the "30" an average of 4 and 2 would
                // give.
                new ProductRating().SetRatingValue(page, 5, 2);
                Assert.Equal("20", new RatingHelper().GetRoundedRating("W-005"));
                Assert.True(Renew(member, new RecentReviewsService().DeleteReview(id)).IsSuccess);
            }
        }

        [Fact]
        public void AProductListsOneExpertReviewFirstAndTwoUserReviews_OrAllOfThem()
        {
            SiteHost.Run(ReviewList);
        }

        private static void ReviewList()
        {
            var service = new RecentReviewsService();
            using (new RequestContext())
            {
                // Passing false asks for the short list: the expert review first, then two user
                // reviews.
                var reviews = service.GetRecentReviews("W-001", false);
                Assert.True(reviews.IsSuccess);
                Assert.False(reviews.IsLoggedIn);
                Assert.Equal(new[] { "A benchmark Haut-Medoc", "Good value claret", "Smooth and generous" }, reviews.Items.Select(r => r.Header));
                Assert.Equal(new[] { true, false, false }, reviews.Items.Select(r => r.IsExpertReview));
                // Ratings come back as strings on the same ten-times scale.
                Assert.Equal(new[] { "50", "40", "40" }, reviews.Items.Select(r => r.RatingValue));
                // An anonymous visitor may report nothing.
                Assert.DoesNotContain(reviews.Items, r => r.IsReportFunctionAllowed);
                // An unknown code fails instead of giving an empty list.
                Assert.False(service.GetRecentReviews("W-999", true).IsSuccess);
            }
            int id;
            using (var admin = Visitor("siteadmin@example.com"))
            {
                // A review by the administrator, which stays pending.
                id = Post(admin, 1, "W-001", "Cellar note", "Tasted again at ten years: still climbing.");
                var reviews = service.GetRecentReviews("W-001", false).Items.ToList();
                // In the administrator's short list, the pending review takes first place and the
                // seeded expert review drops out. The full list, with true, shows all four.
                Assert.Equal(new[] { "Cellar note", "Good value claret", "Smooth and generous" }, reviews.Select(r => r.Header));
                Assert.Equal(new[] { true, false, false }, reviews.Select(r => r.IsPending));
                // Administrators count as the owner of every review and are never offered
                // reporting.
                Assert.True(reviews.All(r => r.IsAdminOrOwner && !r.IsReportFunctionAllowed));
                Assert.Equal(new[] { "Cellar note", "A benchmark Haut-Medoc", "Good value claret", "Smooth and generous" },
                    service.GetRecentReviews("W-001", true).Items.Select(r => r.Header));
            }
            using (var member = Visitor(Member))
            {
                // The member sees the seeded short list without the administrator's pending
                // review, owns only the second entry, and may report only other users' reviews.
                var seen = service.GetRecentReviews("W-001", false).Items.ToList();
                Assert.Equal(new[] { "A benchmark Haut-Medoc", "Good value claret", "Smooth and generous" }, seen.Select(r => r.Header));
                Assert.Equal(new[] { false, true, false }, seen.Select(r => r.IsAdminOrOwner));
                Assert.Equal(new[] { true, false, true }, seen.Select(r => r.IsReportFunctionAllowed));
            }
            using (var admin = Visitor("siteadmin@example.com"))
            {
                // The administrator deletes the review in a fresh request, which puts the shared
                // data back as it was.
                Assert.True(Renew(admin, service.DeleteReview(id)).IsSuccess);
            }
        }

        [Fact]
        public void BlankReviewsAreRefused_OnlyTheAuthorOrAnAdminDeletes_OnlyOtherUsersReport()
        {
            SiteHost.Run(ReviewRules);
        }

        private static void ReviewRules()
        {
            var service = new RecentReviewsService();
            int id;
            using (var member = Visitor(Member))
            {
                // An empty title and a body of only whitespace are both refused with the same
                // message, so whitespace does not count as content.
                foreach (var blank in new[] { new[] { "", "Crisp." }, new[] { "Crisp", " \t " } })
                {
                    var refused = Renew(member, service.PostComment("5", new ProductHelper().GetProductGuid("W-005"), blank[0], blank[1]));
                    Assert.False(refused.IsSuccess);
                    Assert.Equal("Please enter both a title and a review.", refused.Message);
                }
                // Entry id "0" together with an empty GUID names no product.
                Assert.Equal("The product could not be found.", Renew(member, service.PostComment("0", Guid.Empty, "Crisp", "Gooseberry.")).Message);
                // None of the refused posts left a review behind.
                Assert.Empty(service.GetRecentReviews("W-005", true).Items);
                id = Post(member, 5, "W-005", "Grassy", "Gooseberry and cut grass.");
                // An author cannot report her own review.
                Assert.False(Renew(member, service.ReportReview(id, "Mine")).IsSuccess);
            }
            using (var anonymous = Visitor(null))
            {
                // An anonymous request can neither report nor delete.
                Assert.False(Renew(anonymous, service.ReportReview(id, "Spam")).IsSuccess);
                Assert.False(Renew(anonymous, service.DeleteReview(id)).IsSuccess);
            }
            using (var anna = Visitor("anna@example.com"))
            {
                // Another member cannot delete the review but can report it.
                Assert.False(Renew(anna, service.DeleteReview(id)).IsSuccess);
                Assert.True(Renew(anna, service.ReportReview(id, "Spam")).IsSuccess);
            }
            using (var admin = Visitor("siteadmin@example.com"))
            {
                // The administrator sees the report as IsReported before deleting.
                Assert.True(service.GetRecentReviews("W-005", true).Items.Single().IsReported);
                Assert.True(Renew(admin, service.DeleteReview(id)).IsSuccess);
            }
            // After the delete, the comment is gone from the store, not just hidden.
            Assert.Null(CommentHandler.Instance.GetComment(id));
        }

        [Fact]
        public void ARegionShowsItsThreeNewestCommentsShortened_ReportAndDeleteGiveTheListAnew()
        {
            SiteHost.Run(RegionComments);
        }

        private static void RegionComments()
        {
            var region = new RegionCommentService();
            using (new RequestContext())
            {
                // Node 7 lists its three newest comments. The first links to the B-001 page, so a
                // region list can hold reviews of bundles as well as wines.
                var bordeaux = region.GetCommentList(7).Items.ToList();
                Assert.Equal(new[] { "A fine introduction to Bordeaux", "Worth the wait", "Good value claret" }, bordeaux.Select(c => c.Header));
                Assert.EndsWith("ec=B-001", bordeaux[0].ProductPageLink);
                // Node 0 gives an empty list rather than a failure.
                Assert.Empty(region.GetCommentList(0).Items);
            }
            int id;
            using (var member = Visitor(Member))
            {
                // The body is 28 characters repeated ten times, 280 in all; posted on W-005, it
                // appears on node 11.
                id = Post(member, 5, "W-005", "Long note", string.Concat(Enumerable.Repeat("Passion fruit & gooseberry. ", 10)));
                var note = region.GetCommentList(11).Items.Single();
                Assert.Equal(id, note.Id);
                // The HtmlBody is shortened to exactly 150 characters.
                Assert.Equal(150, note.HtmlBody.Length);
            }
            using (var anna = Visitor("anna@example.com"))
            {
                // Reporting goes through the region service and takes the entity type, the node
                // and the comment id.
                Assert.True(Renew(anna, region.ReportComment(CommentEntityType.CatalogNode, 11, id, "Spam")).IsSuccess);
            }
            using (var member = Visitor(Member))
            {
                Assert.True(region.GetCommentList(11).Items.Single().IsReported);
                // The author may delete her comment from the region list. With no comments left on
                // node 11, the returned Items is null rather than empty.
                var deleted = Renew(member, region.DeleteComment(CommentEntityType.CatalogNode, 11, id));
                Assert.True(deleted.IsSuccess);
                Assert.Null(deleted.Items);
            }
        }

        [Fact]
        public void RemovingACommentDropsTheCachedRegionAndNewestReviewQueries()
        {
            SiteHost.Run(CommentCache);
        }

        private static void CommentCache()
        {
            var region = new RegionCommentService();
            using (var member = Visitor(Member))
            {
                // Notes 1 to 4 are posted on W-005 in order, so Note 4 is the newest; the first
                // region list call returns the three newest.
                var ids = Enumerable.Range(1, 4).Select(n => Post(member, 5, "W-005", "Note " + n, "Tasting note " + n + ".")).ToList();
                Assert.Equal(new[] { "Note 4", "Note 3", "Note 2" }, region.GetCommentList(11).Items.Select(c => c.Header));
                // Deleting Note 3 returns the list anew with Note 1 moved up, which could not
                // happen if the earlier 4, 3, 2 result were served again.
                var rest = Renew(member, region.DeleteComment(CommentEntityType.CatalogNode, 11, ids[2]));
                Assert.Equal(new[] { "Note 4", "Note 2", "Note 1" }, rest.Items.Select(c => c.Header));
                // The other three are removed through the review service, so node 11 is empty
                // again.
                foreach (var id in ids.Where(i => i != ids[2])) Assert.True(Renew(member, new RecentReviewsService().DeleteReview(id)).IsSuccess);
            }
            // Comments without region tags: the newest reviews (approved ones, and the member's pending ones) are listed anew once one is removed.
            Func<string[]> newest = () => new RecentReviewsController().GetRecentReviews(2, CommentHandler.Instance, new SearchProductService(),
                new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Nodes)).Select(r => r.Header).ToArray();
            using (var member = Visitor(Member))
            {
                // Comments added straight through CommentHandler carry no region tag.
                var entity = ProductEntityHandler.GetProductEntity(new ProductHelper().GetProductGuid("W-005"), 5);
                // Untagged 0 is Active and the rest are Pending. The Created day counts down with
                // n, so Untagged 0 is the newest.
                var ids = new[] { EntityStatus.Active, EntityStatus.Pending, EntityStatus.Pending, EntityStatus.Pending }.Select((status, n) => CommentHandler.Instance.AddComment(
                    new Comment(entity, "Untagged " + n, "No region.", new UserAuthor(DefaultSecurity.CurrentUser)) { Status = status, Created = new DateTime(2030, 1, 9 - n) }).ID).ToList();
                // Two are taken: the approved Untagged 0 and the member's newest pending one,
                // Untagged 1.
                Assert.Equal(new[] { "Untagged 0", "Untagged 1" }, newest());
                foreach (var id in ids.Take(2)) Assert.True(Renew(member, new RecentReviewsService().DeleteReview(id)).IsSuccess);
                // After two deletes, the next two pending comments appear, so the earlier result
                // was not reused.
                Assert.Equal(new[] { "Untagged 2", "Untagged 3" }, newest());
                foreach (var id in ids.Skip(2)) Assert.True(Renew(member, new RecentReviewsService().DeleteReview(id)).IsSuccess);
            }
            using (new RequestContext())
            {
                // An anonymous request sees only approved reviews, which are the two newest seeded
                // ones.
                Assert.Equal(new[] { "A fine introduction to Bordeaux", "Worth the wait" }, newest());
            }
        }

        [Fact]
        public void ReviewSearchFindsTheKeywordInHeaderBodyOrAuthorOnce_ApprovedOnly()
        {
            SiteHost.Run(ReviewSearch);
        }

        private static void ReviewSearch()
        {
            using (new RequestContext())
            {
                var search = new SearchService();
                // Matching ignores case, and a review counts once even when the keyword is in more
                // than one field.
                var claret = search.SearchReview(0, 10, "CLARET");
                Assert.Equal(2, claret.TotalCount);
                Assert.Equal(new[] { "Expert pick for gifts", "Good value claret" }, claret.Items.Select(r => r.Header));
                // Asking from 1 for 1 item returns the second hit, while TotalCount still reports
                // both.
                var second = search.SearchReview(1, 1, "claret");
                Assert.Equal(2, second.TotalCount);
                Assert.Equal(new[] { "Good value claret" }, second.Items.Select(r => r.Header));
                // Part of an author's address matches on the author field.
                Assert.Equal(new[] { "Smooth and generous", "Proper Chianti" }, search.SearchReview(0, 10, "anna@").Items.Select(r => r.Header));
                Assert.Equal(0, search.SearchReview(0, 10, "Goat's").TotalCount);
            }
        }

        [Fact]
        public void TheReviewsFeedGivesTheNewestApprovedReviewsAsRssOrAtom()
        {
            SiteHost.Run(Feed);
        }

        private static void Feed()
        {
            using (new RequestContext())
            {
                var service = new FeedService();
                // The feed name and the format are passed as strings; "rss" gives an
                // Rss20FeedFormatter.
                var rss = Assert.IsType<Rss20FeedFormatter>(service.GetSyndicationFeed("mostrecentcomments", "rss"));
                var items = rss.Feed.Items.ToList();
                Assert.Equal("Recent reviews", rss.Feed.Title.Text);
                Assert.Equal(new[] { "A fine introduction to Bordeaux", "Worth the wait" }, items.Take(2).Select(i => i.Title.Text));
                // Item links are absolute URIs that point at the product's catalog-provider detail
                // page.
                Assert.True(items[0].Links[0].Uri.IsAbsoluteUri);
                Assert.Equal("/Templates/WineStore/Pages/WineDetail.aspx?id=7__CatalogPageProvider&ec=B-001", items[0].Links[0].Uri.PathAndQuery);
                // The feed leaves this seeded review out.
                Assert.DoesNotContain("Still a little closed", items.Select(i => i.Title.Text));
                Assert.IsType<Atom10FeedFormatter>(service.GetSyndicationFeed("mostrecentcomments", "atom"));
                // An unknown feed name gives null, not an empty feed.
                Assert.Null(service.GetSyndicationFeed("recentproducts", "rss"));
            }
        }

        [Fact]
        public void TheCleanUpJobRemovesTheReviewsOfProductsThatNoLongerExistOnEachRun()
        {
            SiteHost.Run(CleanUp);
        }

        private static void CleanUp()
        {
            // The job type is loaded by its assembly-qualified name, which throws if it is
            // missing, and its static Execute is invoked with no target and no arguments.
            var job = Type.GetType("EPiServer.Business.WineStore.UI.Admin.Plugins.RemoveCommentJob, EPiServer.Business.WineStore.UI", true).GetMethod("Execute");
            Assert.NotNull(CommentHandler.Instance.GetComment(9));
            // Comment 9 is removed while comment 8 is kept, so 9 is the one whose product no
            // longer exists.
            Assert.Equal("1 invalid comment(s) removed.", job.Invoke(null, null));
            Assert.Null(CommentHandler.Instance.GetComment(9));
            Assert.NotNull(CommentHandler.Instance.GetComment(8));
            // A second run finds nothing left, and its message reports zero.
            Assert.Equal("0 invalid comment(s) removed.", job.Invoke(null, null));
        }
    }
}
