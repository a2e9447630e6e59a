// Stand-in for the community host library (EPiServer.Common.Comments): comments, comment queries and the comment repository.
using System;
using System.Collections.Generic;
using EPiServer.Common.Queries;
using EPiServer.Common.Reporting;
using EPiServer.Common.Tags;

namespace EPiServer.Common.Comments
{
    public interface IComment : IEntity, IReportableEntity
    {
        /// <summary>The entity the comment is about (for reviews: a product entity).</summary>
        EntityReference CommentedEntity { get; }
        EntityTagCollection EntityTags { get; }
        IAuthor Author { get; }
        DateTime Created { get; }
    }

    public class Comment : EntityBase, IComment
    {
        private readonly EntityTagCollection _entityTags = new EntityTagCollection();

        public Comment(IEntity commentedEntity, string header, string body, IAuthor author)
        {
            CommentedEntity = new EntityReference(commentedEntity);
            Header = header;
            Body = body;
            Author = author;
        }

        public EntityReference CommentedEntity { get; private set; }
        public string Header { get; set; }
        public string Body { get; set; }
        public IAuthor Author { get; private set; }
        public DateTime Created { get; set; }
        public EntityStatus Status { get; set; }

        public EntityTagCollection EntityTags
        {
            get { return _entityTags; }
        }
    }

    public class CommentCollection : List<IComment>
    {
    }

    /// <summary>Query over comments; each criterion assigned narrows the result.</summary>
    [Serializable]
    public class CommentQuery : CriterionBase, IQuery
    {
        private readonly List<CriterionSortOrder> _orderBy = new List<CriterionSortOrder>();
        private DateTimeCriterion _created;
        private EntityStatusCriterion _status;
        private AuthorCriterion _author;
        private TagCollectionCriterion _tags;
        private StringCriterion _header;
        private StringCriterion _body;

        public DateTimeCriterion Created
        {
            get { return _created; }
            set { _created = Attach(value, "Created"); }
        }

        public EntityStatusCriterion Status
        {
            get { return _status; }
            set { _status = Attach(value, "Status"); }
        }

        public AuthorCriterion Author
        {
            get { return _author; }
            set { _author = Attach(value, "Author"); }
        }

        public TagCollectionCriterion Tags
        {
            get { return _tags; }
            set { _tags = Attach(value, "Tags"); }
        }

        public StringCriterion Header
        {
            get { return _header; }
            set { _header = Attach(value, "Header"); }
        }

        public StringCriterion Body
        {
            get { return _body; }
            set { _body = Attach(value, "Body"); }
        }

        public List<CriterionSortOrder> OrderBy
        {
            get { return _orderBy; }
        }
    }

    /// <summary>Repository of comments.</summary>
    public class CommentHandler
    {
        private static readonly CommentHandler _instance = new CommentHandler();

        protected CommentHandler()
        {
        }

        public static CommentHandler Instance
        {
            get { return _instance; }
        }

        public event EPiServerCommonEventHandler CommentRemoved;
        public event EPiServerCommonEventHandler CommentUpdated;

        /// <summary>Stores a new comment; returns the stored comment.</summary>
        public virtual IComment AddComment(IComment comment)
        {
            throw new NotImplementedException();
        }

        /// <summary>The comment with this id, or null.</summary>
        public virtual IComment GetComment(int id)
        {
            throw new NotImplementedException();
        }

        public virtual void RemoveComment(IComment comment)
        {
            throw new NotImplementedException();
        }

        public virtual CommentCollection GetQueryResult(CommentQuery query)
        {
            throw new NotImplementedException();
        }

        /// <summary>One page of the result; page is 1-based.</summary>
        public virtual CommentCollection GetQueryResult(CommentQuery query, int page, int pageSize)
        {
            throw new NotImplementedException();
        }

        protected virtual void OnCommentRemoved(IComment comment)
        {
            var handler = CommentRemoved;
            if (handler != null)
            {
                handler(GetType().FullName, new EPiServerCommonEventArgs(comment));
            }
        }

        protected virtual void OnCommentUpdated(IComment comment)
        {
            var handler = CommentUpdated;
            if (handler != null)
            {
                handler(GetType().FullName, new EPiServerCommonEventArgs(comment));
            }
        }
    }
}
