// Stand-in for the commerce vendor library (EPiServer.Business.Commerce.Services): the serialisable comment returned by the review services.
using System;
using EPiServer.Common;

namespace EPiServer.Business.Commerce.Services
{
    public class Comment
    {
        public int Id { get; set; }
        public string Header { get; set; }
        public string Body { get; set; }
        public string HtmlBody { get; set; }
        public DateTime Postdate { get; set; }
        public string PostdateString { get; set; }
        public int AuthorId { get; set; }
        public string AuthorName { get; set; }
        public EntityStatus Status { get; set; }
        public bool IsReported { get; set; }
        public string PageName { get; set; }
        public string PresentationImage { get; set; }
    }

    /// <summary>Kind of entity a comment list belongs to.</summary>
    public enum CommentEntityType
    {
        CatalogNode
    }
}
