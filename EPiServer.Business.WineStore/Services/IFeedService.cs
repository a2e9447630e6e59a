/*
 * WCF contract that serves syndication feeds over GET. The known-type attributes let the returned
 * SyndicationFeedFormatter be an Atom 1.0 or an RSS 2.0 formatter.
 */
namespace EPiServer.Business.WineStore.Services
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Syndication;
    using EPiServer.Business.Commerce.Services;

    [ServiceContract]
    [ServiceKnownType(typeof(Atom10FeedFormatter))]
    [ServiceKnownType(typeof(Rss20FeedFormatter))]
    public interface IFeedService
    {
        /// <summary>
        /// The action and format values come from the two URL path segments.
        /// </summary>
        [System.ServiceModel.Web.WebGet(UriTemplate = "{action}/{format}")]
        [OperationContract]
        SyndicationFeedFormatter GetSyndicationFeed(string action, string format);
    }
}
