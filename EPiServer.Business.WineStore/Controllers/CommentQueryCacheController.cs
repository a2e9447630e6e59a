/*
 * Tracks comment queries whose results the query handler has cached, so those results can be
 * evicted when a comment changes. CommentController registers queries through AddApprovedQuery and
 * AddPendingQuery. Untagged queries go into _queries under "approved", a user email or "admin";
 * tagged queries go into _regionQueries with the catalog node id appended. Each constructor
 * subscribes to the comment handler's removed and updated events. Either event evicts the author's
 * query result and then removes the matching approved and pending entries along with their cached
 * results. Both dictionaries are static and shared by all instances, and the add and remove
 * methods touch them only while holding _syncLock.
 */
namespace EPiServer.Business.WineStore.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Comments;
    using Common.Queries;
    using Helpers;
    using Common;
    using Common.Tags;

    /// <summary>
    /// Class for query cache controller of Comment Entity
    /// </summary>
    public class CommentQueryCacheController
    {
        /// <summary>
        /// Used to evict a cached query result whenever a stored query is dropped.
        /// </summary>
        private EPiServer.Common.Queries.QueryHandler _queryHandler;
        /// <summary>
        /// Shared key for pending queries made by any administrator, so admins never get per-email
        /// entries.
        /// </summary>
        private const string Admin = "admin";
        /// <summary>
        /// Key for the untagged approved query and the prefix for region approved keys.
        /// </summary>
        private const string Approved = "approved";

        /// <summary>
        /// Store queries for Approved comments and Pending comments or comments that are awaiting monitoring.
        /// <para>Key: approved</para>
        /// <para>Corresponding value: _queries is Approved comments query and _regionQueries is (approved comments + region tag query)</para>
        /// <para>Key: User Email, for example abc@example.com</para>
        /// <para>Corresponding value: _queries is query of comments that awaiting monitoring of user abc@example.com and _regionQueries is (query of Pending comment of user + region tag query)</para>
        /// <para>Key: Admin for example admin</para>
        /// <para>Corresponding value: _queries is query of comments that awaiting monitoring of administrator and _regionQueries is (query of Pending comment of administrator + region tag query)</para>
        /// </summary>
        private static Dictionary<string, CommentQuery> _queries = new Dictionary<string, CommentQuery>();
        /// <summary>
        /// Store queries for Approved comments and Pending comments or comments that are awaiting monitoring.
        /// <para>Key: approved + catalogNodeId</para>
        /// <para>Corresponding value: _queries is Approved comments query and _regionQueries is (approved comments + region tag query)</para>
        /// <para>Key: User Email + catalogNodeId, for example abc@example.com_12345467</para>
        /// <para>Corresponding value: _queries is query of comments that awaiting monitoring of user abc@example.com and _regionQueries is (query of Pending comment of user + region tag query)</para>
        /// <para>Key: Admin + catalogNodeId for example admin_12345678</para>
        /// <para>Corresponding value: _queries is query of comments that awaiting monitoring of administrator and _regionQueries is (query of Pending comment of administrator + region tag query)</para>
        /// </summary>
        private static Dictionary<string, CommentQuery> _regionQueries = new Dictionary<string, CommentQuery>();

        /// <summary>
        /// One static lock for all instances; it guards both dictionaries and each instance's event
        /// subscription flag.
        /// </summary>
        private static object _syncLock = new object();
        
        /// <summary>
        /// Per-instance flag, so one instance never subscribes its handlers twice.
        /// </summary>
        private bool _eventsInitialized;

        /// <summary>
        /// Created when the type initializes, so the shared instance subscribes to
        /// CommentHandler.Instance events from the start.
        /// </summary>
        private static CommentQueryCacheController _instance = new CommentQueryCacheController();

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static CommentQueryCacheController Instance
        {
            get { return _instance; }
        }

        private CommentHandler _commentHandler { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentQueryCacheController"/> class.
        /// </summary>
        public CommentQueryCacheController() : this(CommentHandler.Instance, QueryHandler.Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentQueryCacheController" /> class.
        /// </summary>        
        /// <param name="commentHandler">The comment handler.</param>
        /// <param name="queryHandler">The query handler.</param>
        public CommentQueryCacheController(CommentHandler commentHandler, QueryHandler queryHandler)
        {
            _commentHandler = commentHandler;
            _queryHandler = queryHandler;
            // Every instance subscribes on construction, so each instance created listens for
            // comment events.
            this.AddEventHandlers();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentQueryCacheController" /> class.
        /// </summary>
        /// <param name="commentHandler">The comment handler.</param>
        /// <param name="queryHandler">The query handler.</param>
        /// <param name="queries">The queries for Approved comments or Pending comments</param>
        /// <param name="regionQueries">The region queries for Approved comments or Pending comments</param>
        public CommentQueryCacheController(CommentHandler commentHandler, QueryHandler queryHandler, Dictionary<string, CommentQuery> queries, Dictionary<string, CommentQuery> regionQueries)
        {
            _commentHandler = commentHandler;
            _queryHandler = queryHandler;
            // Replaces the static dictionaries, which changes the storage used by every instance,
            // including Instance.
            _queries = queries;
            _regionQueries = regionQueries;
            this.AddEventHandlers();
        }
        
        #region Events for Comment whenever being Removed, or updated. For example when approve or remove.
        /// <summary>
        /// Adds the event handlers.
        /// </summary>
        public void AddEventHandlers()
        {
            // The check and the subscription happen under the lock, so concurrent calls subscribe
            // once; later calls return without doing anything.
            lock (_syncLock)
            {
                if (_eventsInitialized)
                {
                    return;
                }

                _commentHandler.CommentRemoved += new EPiServerCommonEventHandler(this.CommentHandler_CommentRemoved);
                _commentHandler.CommentUpdated += new EPiServerCommonEventHandler(this.CommentHandler_CommentUpdated);
                _eventsInitialized = true;
            }          
        }

        /// <summary>
        /// Removes the event handlers.
        /// </summary>
        public void RemoveEventHandlers()
        {
            lock (_syncLock)
            {
                if (!_eventsInitialized)
                {
                    return;
                }

                // Unsubscribing with new delegates works because delegates compare equal when they
                // share a target and method.
                _commentHandler.CommentRemoved -= new EPiServerCommonEventHandler(this.CommentHandler_CommentRemoved);
                _commentHandler.CommentUpdated -= new EPiServerCommonEventHandler(this.CommentHandler_CommentUpdated);
                _eventsInitialized = false;
            }
        }

        /// <summary>
        /// When a comment is removed on backend, the comment cache will be removed among with the comment query cache by comment handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EPiServerCommonEventArgs"/> instance containing the event data.</param>
        private void CommentHandler_CommentRemoved(string sender, EPiServerCommonEventArgs e)
        {
            // Events carrying anything other than a comment are ignored.
            var comment = e.Object as IComment;
            if (comment == null)
            {
                return;
            }

            RemoveCommentQueryCache(comment);
        }

        /// <summary>
        /// When a comment is Approved on backend, the comment cache will be removed among with the comment query cache by comment handler.
        /// </summary> 
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EPiServerCommonEventArgs"/> instance containing the event data.</param>
        private void CommentHandler_CommentUpdated(string sender, EPiServerCommonEventArgs e)
        {
            var comment = e.Object as IComment;
            if (comment == null)
            {
                return;
            }

            RemoveCommentQueryCache(comment);

            return;
        }
        #endregion
        
        /// <summary>
        /// Removes comment queryresultcache that is related to the specified comment.
        /// </summary>
        /// <param name="comment">The comment.</param>
        private void RemoveCommentQueryCache(IComment comment)
        {
            
            // Evicts the cached result of the query ReviewHelper builds from the author's email,
            // then clears the approved and pending entries this comment can affect.
            var query = Helpers.ReviewHelper.CreateCommentQuery(comment.Author.Email);
            _queryHandler.RemoveQueryResultCache(query);
            RemoveApprovedQuery(comment);
            RemovePendingQuery(comment);
        }

        /// <summary>
        /// Adds an approved comment query to Approved Queries.
        /// </summary>
        /// <param name="query">The query of Approved comments.</param>
        /// <param name="catalogNodeId">The catalog node id.</param>
        /// <exception cref="System.ArgumentNullException">query;Query cannot be null</exception>
        public virtual void AddApprovedQuery(CommentQuery query, int catalogNodeId)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query", "Query cannot be null");
            }

            lock (_syncLock)
            {
                //If Region is enabled, store it to Region Queries
                if (null != query.Tags)
                {
                    // For example, catalog node 42 gives the key "approved42".
                    var key = Approved + catalogNodeId;
                    // The first query stored under a key is kept, and later ones with the same key
                    // are ignored rather than overwriting it.
                    if (!_regionQueries.ContainsKey(key))
                    {
                        _regionQueries[key] = query;
                    }
                    return;
                }

                if (!_queries.ContainsKey(Approved))
                {
                    _queries[Approved] = query;
                }
            }
        }

        /// <summary>
        /// Adds a pending comment query to Queries.
        /// </summary>
        /// <param name="userEmail">The email address of query's creator.</param>
        /// <param name="query">The query of Pending comments.</param>
        /// <param name="isAdmin">if set to <c>true</c> [is admin].</param>
        /// <param name="catalogNodeId">The catalog node id.</param>
        /// <exception cref="System.ArgumentNullException">query;Query cannot be null</exception>
        public virtual void AddPendingQuery(string userEmail, CommentQuery query, bool isAdmin, int catalogNodeId)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query", "Query cannot be null");
            }
            var key = userEmail;

            // A null userEmail for a non-admin reaches the dictionary as a null key, and the
            // dictionary throws ArgumentNullException.
            if (isAdmin)
            {
                key = Admin;
            }
            lock (_syncLock)
            {
                //If Region is enabled, store it to Region Queries
                if (null != query.Tags)
                {
                    // For example, an admin on catalog node 42 gets the key "admin42".
                    key = key + catalogNodeId;
                    if (!_regionQueries.ContainsKey(key))
                    {
                        _regionQueries[key] = query;
                    }
                    return;
                }
                if (!_queries.ContainsKey(key))
                {
                    _queries[key] = query;
                }
            }
        }

        /// <summary>
        /// Removes the approved query from query list and querycache when a comment is updated or removed.
        /// </summary>
        /// <param name="comment">The comment.</param>
        private void RemoveApprovedQuery(IComment comment)
        {
            // With an empty id, the region key is plain "approved"; since AddApprovedQuery always
            // appends a node number, only the untagged approved entry is cleared.
            if (comment.EntityTags == null || comment.EntityTags.Count == 0)
            {
                RemoveApprovedQuery(string.Empty);
                return;
            }

            // Only the first entity tag is used, and a null first tag leaves every approved entry
            // in place.
            var entityTag = comment.EntityTags[0];
            if (entityTag == null)
            {
                return;
            }

            var tag = entityTag.Tag;
            // A tag named "catalogNode_2332" yields "2332" and so the key "approved2332", which
            // matches a query added for node 2332.
            RemoveApprovedQuery(ExtractCatalogNodeId(tag.Name));
        }

        /// <summary>
        /// Removes the approved query from query list and querycache when a comment is updated or removed.
        /// </summary>
        /// <param name="catalogNodeId">The catalog node id which is stored in region tag.There is a business rule that catalog node tag must start with catalogNode_.
        /// Therefore, catalogNode2332 is not valid but catalogNode_2332 is valid. (There is the underscore before the catalogNode Id). (MapSupport.MapParameterFullValue -> InvalidParameterNameException : value cannot start with [)</param>
        public virtual void RemoveApprovedQuery(string catalogNodeId)
        {
            
            lock (_syncLock)
            {
                // The untagged approved query is cleared on every call, whatever the node.
                if (_queries.ContainsKey(Approved))
                {
                    _queryHandler.RemoveQueryResultCache(_queries[Approved]);
                    _queries.Remove(Approved);
                }

                var key = Approved + catalogNodeId;
                if (_regionQueries.ContainsKey(key))
                {
                    _queryHandler.RemoveQueryResultCache(_regionQueries[key]);
                    _regionQueries.Remove(key);
                }
            }
        }

        /// <summary>
        /// Removes the pending query from query list and querycache when a comment is updated or removed.
        /// </summary>
        /// <param name="userEmail">The query's creator's email.</param>
        /// <param name="catalogNodeId">The catalog node id which is stored in region tag.There is a business rule that catalog node tag must start with catalogNode_.
        /// Therefore, catalogNode2332 is not valid but catalogNode_2332 is valid. (There is the underscore before the catalogNode Id). (MapSupport.MapParameterFullValue -> InvalidParameterNameException : value cannot start with [)</param>
        public virtual void RemovePendingQuery(string userEmail, string catalogNodeId)
        {
            
            lock (_syncLock)
            {
                // Both the user's and the admin's untagged pending queries are dropped, because
                // both can include the changed comment.
                if (_queries.ContainsKey(userEmail))
                {
                    _queryHandler.RemoveQueryResultCache(_queries[userEmail]);
                    _queries.Remove(userEmail);
                }
                
                if (_queries.ContainsKey(Admin))
                {
                    _queryHandler.RemoveQueryResultCache(_queries[Admin]);
                    _queries.Remove(Admin);
                }

                // The keys are built the same way as in AddPendingQuery, for example "admin" plus
                // "2332" gives "admin2332".
                var userEmailKey = userEmail + catalogNodeId;
                var adminKey = Admin + catalogNodeId;
                if (_regionQueries.ContainsKey(userEmailKey))
                {
                    _queryHandler.RemoveQueryResultCache(_regionQueries[userEmailKey]);
                    _regionQueries.Remove(userEmailKey);
                }

                if (_regionQueries.ContainsKey(adminKey))
                {
                    _queryHandler.RemoveQueryResultCache(_regionQueries[adminKey]);
                    _regionQueries.Remove(adminKey);
                }
            }
        }

        /// <summary>
        /// Removes the pending query.
        /// </summary>
        /// <param name="comment">The comment.</param>
        private void RemovePendingQuery(IComment comment)
        {
            if (comment.EntityTags == null ||
                comment.EntityTags.Count == 0)
            {
                // An untagged comment is matched by its author's email.
                RemovePendingQuery(comment.Author.Email, string.Empty);
                return;
            }

            var entityTag = comment.EntityTags[0];
            if (entityTag == null)
            {
                return;
            }

            var tag = entityTag.Tag;
            // A tagged comment is matched by the tagger's email from the first entity tag, not by
            // the author's email.
            RemovePendingQuery(entityTag.Tagger.Email, ExtractCatalogNodeId(tag.Name));
        }

        /// <summary>
        /// Returns the text after the first underscore, or an empty string when the name is empty
        /// or has no underscore. For example, "catalogNode_2332" gives "2332", and "a_b_c" gives
        /// "b_c".
        /// </summary>
        private static string ExtractCatalogNodeId(string catalogNodeTag)
        {
            if (string.IsNullOrEmpty(catalogNodeTag))
            {
                return string.Empty;
            }
            var index = catalogNodeTag.IndexOf('_');
            if (index < 0)
            {
                return string.Empty;
            }
            return catalogNodeTag.Substring(index + 1);
        }
    }
}
