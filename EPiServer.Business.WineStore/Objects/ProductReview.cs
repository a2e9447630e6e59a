/*
 * A Comment subtype that adds a product page link and a pending flag.
 */
using System;
using EPiServer.Business.Commerce.Services;
using EPiServer.Common;

namespace EPiServer.Business.WineStore.Objects
{
    public class ProductReview : Comment
    {
        private bool _isPending;

        /// <summary>
        /// Copies the listed fields from the given comment, and any field not listed keeps its
        /// default. A null comment leaves all of them at their defaults instead of failing.
        /// </summary>
        public ProductReview(Comment comment)
        {
            if (comment != null)
            {
                AuthorId = comment.AuthorId;
                AuthorName = comment.AuthorName;
                Body = comment.Body;
                Header = comment.Header;
                HtmlBody = comment.HtmlBody;
                Id = comment.Id;
                IsReported = comment.IsReported;
                PageName = comment.PageName;
                Postdate = comment.Postdate;
                PostdateString = comment.PostdateString;
                PresentationImage = comment.PresentationImage;
                Status = comment.Status;
            }
        }

        public ProductReview() { }

        public String ProductPageLink { get; set; }

        /// <summary>
        /// Each read recomputes the flag as Status == EntityStatus.Pending. A value written through
        /// the setter only lasts in the backing field until the next read replaces it.
        /// </summary>
        public bool IsPending
        {
            get
            {
                _isPending = Status == EntityStatus.Pending;
                return _isPending;
            }
            set { _isPending = value; }
        }
    }

}
