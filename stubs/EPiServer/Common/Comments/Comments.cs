// Stand-in for the community host library (EPiServer.Common.Comments): comments, comment queries and the comment repository.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using EPiServer.Business.Commerce.DynamicEntities;
using EPiServer.Common.Queries;
using EPiServer.Common.Reporting;
using EPiServer.Common.Sorting;
using EPiServer.Common.Tags;
using Mediachase.Data.Provider;

namespace EPiServer.Common.Comments
{
    public interface IComment : IEntity, IReportableEntity
    {
        /// <summary>The entity the comment is about (for reviews: a product entity).</summary>
        EntityReference CommentedEntity { get; }
        EntityTagCollection EntityTags { get; }
        IAuthor Author { get; }
        DateTime Created { get; }
        string Header { get; }
        string Body { get; }
        EntityStatus Status { get; }
    }

    /// <summary>A comment; new ones wait for approval. Two comments with the same stored id are equal.</summary>
    public class Comment : EntityBase, IComment
    {
        private readonly EntityTagCollection _entityTags = new EntityTagCollection();

        public Comment(IEntity commentedEntity, string header, string body, IAuthor author)
        {
            CommentedEntity = new EntityReference(commentedEntity);
            Header = header;
            Body = body;
            Author = author;
            Status = EntityStatus.PendingApproval;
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

        public override bool Equals(object obj)
        {
            var other = obj as Comment;
            if (other == null || ID == 0 || other.ID == 0)
            {
                return ReferenceEquals(this, obj);
            }
            return ID == other.ID;
        }

        public override int GetHashCode()
        {
            return ID == 0 ? base.GetHashCode() : ID;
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

        internal override string CacheKey
        {
            get { return base.CacheKey + " ORDER BY " + CommentHandler.SortOf(this); }
        }
    }

    /// <summary>
    /// Repository of comments, kept in the community tables of the commerce database. A query is evaluated with
    /// DataTable.Select over the comments (columns ID, Created, Status, Header, Body, Author.Email, Author.Name,
    /// CommentedEntity.ID); a criterion on Tags is evaluated over the tags (columns Tags.Tag.Name, Tags.Tagger.Email,
    /// Tags.Tagger.Name), a comment matching when for each tag criterion one of its tags matches.
    /// </summary>
    public class CommentHandler
    {
        private const string CommentSelect =
            "SELECT c.CommentId AS \"ID\", c.UniqueId AS \"UniqueID\", c.Created AS \"Created\", c.Status AS \"Status\", " +
            "c.Header AS \"Header\", c.Body AS \"Body\", c.AuthorEmail AS \"Author.Email\", c.AuthorName AS \"Author.Name\", " +
            "c.AuthorId AS \"Author.ID\", c.EntityId AS \"CommentedEntity.ID\", p.PageGuid AS \"CommentedEntity.UniqueID\" " +
            "FROM CommunityComment c LEFT JOIN CommunityProductEntity p ON p.CatalogEntryId = c.EntityId";

        private const string TagSelect =
            "SELECT t.CommentId AS \"CommentID\", t.TagName AS \"Tags.Tag.Name\", t.TaggerEmail AS \"Tags.Tagger.Email\", " +
            "t.TaggerName AS \"Tags.Tagger.Name\" FROM CommunityEntityTag t";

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

        /// <summary>Stores a new comment with its tags; returns the stored comment (the given one gets its id).</summary>
        public virtual IComment AddComment(IComment comment)
        {
            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }
            if (comment.ID != 0)
            {
                throw new ArgumentException("The comment is already stored (id " + comment.ID.ToString(CultureInfo.InvariantCulture) + ").", "comment");
            }
            var product = comment.CommentedEntity == null ? null : comment.CommentedEntity.GetEntity() as ProductEntity;
            if (product == null)
            {
                // This stub only accepts comments whose commented entity is a ProductEntity and
                // throws otherwise, unlike EPiServer Common, whose comment handler stores comments
                // on entities of any type.
                throw new NotSupportedException("The community store keeps comments on product entities only.");
            }
            if (comment.Author == null)
            {
                throw new ArgumentException("The comment has no author.", "comment");
            }
            if (string.IsNullOrEmpty(comment.Header) || string.IsNullOrEmpty(comment.Body))
            {
                throw new ArgumentException("The comment needs a header and a body.", "comment");
            }
            var created = comment.Created == default(DateTime) ? DateTime.Now : comment.Created;
            var status = comment.Status == 0 ? EntityStatus.PendingApproval : comment.Status;
            int id;
            using (var scope = new TransactionScope())
            {
                ProductEntityHandler.Store(product);
                id = CommunityData.Insert(
                    "INSERT INTO CommunityComment (UniqueId, EntityId, Header, Body, AuthorName, AuthorEmail, AuthorId, Status, Created) " +
                    "VALUES (@UniqueId, @EntityId, @Header, @Body, @AuthorName, @AuthorEmail, @AuthorId, @Status, @Created)",
                    CommunityData.Parameter("UniqueId", comment.UniqueID == Guid.Empty ? Guid.NewGuid() : comment.UniqueID),
                    CommunityData.Parameter("EntityId", product.CatalogEntryId),
                    CommunityData.Parameter("Header", comment.Header),
                    CommunityData.Parameter("Body", comment.Body),
                    CommunityData.Parameter("AuthorName", CommunityData.NameOf(comment.Author) ?? comment.Author.Email),
                    CommunityData.Parameter("AuthorEmail", comment.Author.Email ?? string.Empty),
                    CommunityData.Parameter("AuthorId", comment.Author.EntityID == 0 ? (object)null : comment.Author.EntityID),
                    CommunityData.Parameter("Status", (int)status),
                    CommunityData.Parameter("Created", created));
                foreach (var entityTag in comment.EntityTags.Where(t => t != null && t.Tag != null && !string.IsNullOrEmpty(t.Tag.Name)))
                {
                    var tagger = entityTag.Tagger ?? comment.Author;
                    CommunityData.Execute(
                        "INSERT INTO CommunityEntityTag (CommentId, TagName, TaggerName, TaggerEmail) VALUES (@CommentId, @TagName, @TaggerName, @TaggerEmail)",
                        CommunityData.Parameter("CommentId", id),
                        CommunityData.Parameter("TagName", entityTag.Tag.Name),
                        CommunityData.Parameter("TaggerName", CommunityData.NameOf(tagger) ?? string.Empty),
                        CommunityData.Parameter("TaggerEmail", tagger.Email ?? string.Empty));
                }
                scope.Complete();
            }
            QueryHandler.Instance.Clear();
            var entityBase = comment as EntityBase;
            if (entityBase != null)
            {
                entityBase.ID = id;
            }
            return GetComment(id);
        }

        /// <summary>The comment with this id, or null.</summary>
        public virtual IComment GetComment(int id)
        {
            return Load(new[] { id }).FirstOrDefault();
        }

        /// <summary>Deletes the comment with its tags and reports; raises CommentRemoved. A comment not stored is ignored.</summary>
        public virtual void RemoveComment(IComment comment)
        {
            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }
            var stored = GetComment(comment.ID);
            if (stored == null)
            {
                return;
            }
            CommunityData.Execute("DELETE FROM CommunityComment WHERE CommentId = @CommentId", CommunityData.Parameter("CommentId", comment.ID));
            OnCommentRemoved(stored);
        }

        /// <summary>All comments the query selects, in its order (by id when it has none).</summary>
        public virtual CommentCollection GetQueryResult(CommentQuery query)
        {
            return Result(query, 0, int.MaxValue);
        }

        /// <summary>One page of the result; page is 1-based.</summary>
        public virtual CommentCollection GetQueryResult(CommentQuery query, int page, int pageSize)
        {
            if (page < 1)
            {
                throw new ArgumentOutOfRangeException("page", page, "Pages are numbered from 1.");
            }
            if (pageSize < 1)
            {
                throw new ArgumentOutOfRangeException("pageSize", pageSize, "The page size must be positive.");
            }
            return Result(query, (page - 1) * (long)pageSize, pageSize);
        }

        protected virtual void OnCommentRemoved(IComment comment)
        {
            var handler = CommentRemoved;
            if (handler != null)
            {
                handler(GetType().FullName, new EPiServerCommonEventArgs(comment));
            }
        }


        /// <summary>Comments matching a filter over the comment columns (see the class remarks), newest first.</summary>
        internal CommentCollection Find(string filter)
        {
            var comments = CommunityData.Table(CommentSelect);
            var tags = CommunityData.Table(TagSelect);
            var rows = comments.Select(CommunityData.Filter(filter, comments), "[Created] DESC, [ID] DESC");
            return Materialize(rows, tags);
        }

        /// <summary>The DataTable sort of the query's order (by id when it has none).</summary>
        internal static string SortOf(CommentQuery query)
        {
            var parts = new List<string>();
            var direction = "ASC";
            foreach (var order in query.OrderBy)
            {
                var criterion = order.Criterion as CriterionBase;
                var path = criterion == null ? null : criterion.AssignedPropertyPath;
                if (string.IsNullOrEmpty(path))
                {
                    throw new ArgumentException("A sort order of the query names a criterion that is not assigned to the query.");
                }
                direction = order.Direction == SortingDirection.Descending ? "DESC" : "ASC";
                parts.Add("[" + path + "] " + direction);
            }
            parts.Add("[ID] " + direction);
            return string.Join(", ", parts);
        }

        private CommentCollection Result(CommentQuery query, long skip, int take)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }
            var ids = QueryHandler.Instance.GetCachedResult(query);
            if (ids == null)
            {
                ids = Evaluate(query);
                QueryHandler.Instance.SetCachedResult(query, ids);
            }
            var pageIds = ids.Skip((int)Math.Min(skip, int.MaxValue)).Take(take).ToArray();
            var collection = new CommentCollection();
            if (pageIds.Length > 0)
            {
                var byId = Load(pageIds).ToDictionary(c => c.ID);
                collection.AddRange(pageIds.Where(byId.ContainsKey).Select(id => byId[id]));
            }
            return collection;
        }

        private static int[] Evaluate(CommentQuery query)
        {
            var comments = CommunityData.Table(CommentSelect);
            DataTable tags = null;
            var parts = new List<string>();
            foreach (var criterion in query.Children)
            {
                if (criterion is TagCollectionCriterion)
                {
                    tags = tags ?? CommunityData.Table(TagSelect);
                    parts.Add(TagFilter((TagCollectionCriterion)criterion, tags));
                }
                else
                {
                    parts.Add(CommunityData.Filter(criterion.GetQuery(criterion.AssignedPropertyPath), comments));
                }
            }
            var rows = comments.Select(CommunityData.Combine(parts, "AND"), SortOf(query));
            return rows.Select(r => (int)r["ID"]).ToArray();
        }

        /// <summary>"ID IN (...)" of the comments having, for each tag criterion, a tag that matches it.</summary>
        private static string TagFilter(TagCollectionCriterion criterion, DataTable tags)
        {
            var tagCriteria = criterion.Children.OfType<MultipleEntityTagCriterion>().SelectMany(m => m.Tags).ToList();
            if (tagCriteria.Count == 0)
            {
                return string.Empty;
            }
            HashSet<int> matching = null;
            foreach (var tagCriterion in tagCriteria)
            {
                var filter = CommunityData.Filter(tagCriterion.GetQuery(tagCriterion.AssignedPropertyPath), tags);
                var ids = new HashSet<int>(tags.Select(filter).Select(r => (int)r["CommentID"]));
                if (matching == null)
                {
                    matching = ids;
                }
                else
                {
                    matching.IntersectWith(ids);
                }
            }
            return matching.Count == 0
                ? "[ID] IN (0)"
                : "[ID] IN (" + string.Join(", ", matching.OrderBy(i => i).Select(i => i.ToString(CultureInfo.InvariantCulture))) + ")";
        }

        private static List<IComment> Load(IEnumerable<int> ids)
        {
            var list = string.Join(", ", ids.Select(i => i.ToString(CultureInfo.InvariantCulture)));
            if (list.Length == 0)
            {
                return new List<IComment>();
            }
            var comments = CommunityData.Table(CommentSelect + " WHERE c.CommentId IN (" + list + ")");
            var tags = CommunityData.Table(TagSelect + " WHERE t.CommentId IN (" + list + ")");
            return Materialize(comments.Select(), tags);
        }

        private static CommentCollection Materialize(IEnumerable<DataRow> rows, DataTable tags)
        {
            var collection = new CommentCollection();
            var tagsByComment = tags.Rows.Cast<DataRow>().ToLookup(r => (int)r["CommentID"]);
            foreach (var row in rows)
            {
                var entryId = (int)row["CommentedEntity.ID"];
                var pageGuid = row["CommentedEntity.UniqueID"];
                var entity = new ProductEntity
                {
                    ID = entryId,
                    CatalogEntryId = entryId,
                    UniqueID = pageGuid is Guid ? (Guid)pageGuid : (pageGuid is string ? new Guid((string)pageGuid) : Guid.Empty)
                };
                var author = CommunityData.Author(row["Author.Name"] as string, row["Author.Email"] as string, row["Author.ID"]);
                var uniqueId = row["UniqueID"];
                var comment = new Comment(entity, (string)row["Header"], (string)row["Body"], author)
                {
                    ID = (int)row["ID"],
                    UniqueID = uniqueId is Guid ? (Guid)uniqueId : new Guid(uniqueId.ToString()),
                    Created = (DateTime)row["Created"],
                    Status = (EntityStatus)(int)row["Status"]
                };
                foreach (var tagRow in tagsByComment[comment.ID])
                {
                    var tagger = CommunityData.Author(tagRow["Tags.Tagger.Name"] as string, tagRow["Tags.Tagger.Email"] as string, null);
                    comment.EntityTags.Add(new EntityTag(new Tag((string)tagRow["Tags.Tag.Name"]), comment, tagger));
                }
                collection.Add(comment);
            }
            return collection;
        }
    }
}
