/*
 * Result of review calls: the IMessage flag and message, whether the user is logged in, an
 * anti-forgery token key and the review items.
 */
using System.Collections.Generic;

namespace EPiServer.Business.WineStore.Objects
{
    public class RecentReviewsResult : IMessage, IAntiForgeryMessage
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public bool IsLoggedIn { get; set; }
        public string TokenKey { get; set; }
        public IEnumerable<RecentReview> Items { get; set; }
    }
}
