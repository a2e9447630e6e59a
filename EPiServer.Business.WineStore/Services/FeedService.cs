/*
 * Builds syndication feeds on request: the action picks the content, and the format picks RSS 2.0
 * or Atom 1.0. Only the "mostrecentcomments" action is handled. It asks RecentReviewsController
 * for recent reviews with a limit of 50 and turns each review into a feed item.
 */
using System;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Syndication;
using System.ServiceModel.Web;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Core;
using Mediachase.Commerce.Catalog.Managers;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class FeedService : ServiceBase, IFeedService
    {
        private const int MAX_NUMBER_OF_RECENT_REVIEW_ITEM = 50;

        public virtual SyndicationFeedFormatter GetSyndicationFeed(string action, string format)
        {
            switch (action)
            {
                case "mostrecentcomments":
                    // Passes the comment handler, a search service and an Associations response
                    // group. Each review's Product is then used only for its page link.
                    var comments = new RecentReviewsController().GetRecentReviews(MAX_NUMBER_OF_RECENT_REVIEW_ITEM, EPiServer.Common.Comments.CommentHandler.Instance, new SearchProductService(), new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Associations));

                    var syndicationFeed = new SyndicationFeed
                        {
                            Title = new TextSyndicationContent(LanguageManager.Instance.Translate("/WineStore/Home/RecentReviews/FeedTitle")),
                            Items = comments.Select(comment => new SyndicationItem(comment.Header, new TextSyndicationContent(comment.Body.ToHtmlEncoded()), comment.Product != null ? new Uri(UriSupport.AbsoluteUrlBySettings(comment.Product.ProductPageLink)) : new Uri(UriSupport.AbsoluteUrlBySettings("~/")), comment.Id.ToString(CultureInfo.InvariantCulture), comment.Postdate))
                        };

                    return GetSyndicationFeedFormatter(syndicationFeed, format);
            }

            // Any other action, null included, returns a null formatter.
            return null;
        }

        private static SyndicationFeedFormatter GetSyndicationFeedFormatter(SyndicationFeed syndicationFeed, string format)
        {
            // Only the exact lowercase "rss" gets RSS 2.0. For example, "RSS", "atom" or null all
            // fall through to Atom 1.0.
            switch (format)
            {
                case "rss":
                    return syndicationFeed.GetRss20Formatter();

                default:
                    return syndicationFeed.GetAtom10Formatter();
            }
        }
    }
}
