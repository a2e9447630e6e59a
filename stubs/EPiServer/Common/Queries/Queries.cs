// Stand-in for the community host library (EPiServer.Common.Queries): query criteria, sort orders and the query-result cache.
// A criterion assigned to a property of another criterion knows its parent and its property path
// (e.g. "Author.Email"); GetQuery gives its condition as an SQL-like expression over those paths
// (=, IN, LIKE, AND, OR), which the community store evaluates over its tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using EPiServer.Common.Sorting;

namespace EPiServer.Common.Queries
{
    public interface ICriterion
    {
    }

    public interface IQuery : ICriterion
    {
    }

    [Serializable]
    public abstract class CriterionBase : ICriterion
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly List<KeyValuePair<string, CriterionBase>> _children = new List<KeyValuePair<string, CriterionBase>>();
        private string _propertyName;

        /// <summary>The criterion (or query) this one is assigned to; null for a query itself.</summary>
        public CriterionBase ParentQuery { get; private set; }

        /// <summary>Dotted property path from the query down to this criterion, e.g. "Author.Email"; null for a query.</summary>
        public string AssignedPropertyPath
        {
            get
            {
                var parentPath = ParentQuery == null ? null : ParentQuery.AssignedPropertyPath;
                if (_propertyName == null)
                {
                    return parentPath;
                }
                return string.IsNullOrEmpty(parentPath) ? _propertyName : parentPath + "." + _propertyName;
            }
        }

        public string OrOperation
        {
            get { return "OR"; }
        }

        /// <summary>The criteria assigned to this one's properties, in order of assignment.</summary>
        internal IEnumerable<CriterionBase> Children
        {
            get { return _children.Select(c => c.Value); }
        }

        /// <summary>Text identifying what the criterion selects (the query-result cache key).</summary>
        internal virtual string CacheKey
        {
            get { return GetType().FullName + ":" + GetQuery(AssignedPropertyPath); }
        }

        public T GetParameterValue<T>(string name)
        {
            object value;
            return _parameters.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        public void SetParameterValue(string name, object value)
        {
            _parameters[name] = value;
        }

        /// <summary>Condition of this criterion over the given property; empty when it selects everything.
        /// By default: the conditions of the assigned criteria, joined with AND.</summary>
        public virtual string GetQuery(string propertyName)
        {
            return Join(Children.Select(c => c.GetQuery(c.AssignedPropertyPath)));
        }

        internal static string Join(IEnumerable<string> parts)
        {
            return CommunityData.Combine(parts, "AND");
        }

        /// <summary>Makes this criterion the parent of child, in the slot of the property (replacing the former one);
        /// propertyName null keeps the parent's path.</summary>
        protected T Attach<T>(T child, string propertyName) where T : CriterionBase
        {
            return Attach(child, propertyName, propertyName ?? "." + typeof(T).Name);
        }

        /// <summary>Adds child as one more criterion of this one, on the parent's path.</summary>
        protected T Append<T>(T child) where T : CriterionBase
        {
            return Attach(child, null, null);
        }

        private T Attach<T>(T child, string propertyName, string slot) where T : CriterionBase
        {
            if (slot != null)
            {
                _children.RemoveAll(c => c.Key == slot);
            }
            if (child != null)
            {
                child.ParentQuery = this;
                child._propertyName = propertyName;
                _children.Add(new KeyValuePair<string, CriterionBase>(slot, child));
            }
            return child;
        }
    }

    [Serializable]
    public class CriterionSortOrder
    {
        public CriterionSortOrder(ICriterion criterion, SortingDirection direction)
        {
            Criterion = criterion;
            Direction = direction;
        }

        internal ICriterion Criterion { get; private set; }
        internal SortingDirection Direction { get; private set; }
    }

    /// <summary>A date property; selects every value (used as the property to sort on).</summary>
    [Serializable]
    public class DateTimeCriterion : CriterionBase
    {
    }

    /// <summary>Matches an entity whose status is one of the flags of Value.</summary>
    [Serializable]
    public class EntityStatusCriterion : CriterionBase
    {
        public EntityStatus Value { get; set; }

        public override string GetQuery(string propertyName)
        {
            var flags = Enum.GetValues(typeof(EntityStatus)).Cast<EntityStatus>().Distinct()
                .Where(f => (Value & f) == f).Select(f => ((int)f).ToString(CultureInfo.InvariantCulture)).ToList();
            if (flags.Count == 0)
            {
                flags.Add(((int)Value).ToString(CultureInfo.InvariantCulture));
            }
            return string.Format(CultureInfo.InvariantCulture, "{0} IN ({1})", propertyName, string.Join(", ", flags));
        }
    }

    /// <summary>Matches a text property equal to Value (when set) and matched by Includes (when set).</summary>
    [Serializable]
    public class StringCriterion : CriterionBase
    {
        private StringInCriterion _includes;

        public string Value { get; set; }

        public StringInCriterion Includes
        {
            get { return _includes; }
            set { _includes = Attach(value, null); }
        }

        public override string GetQuery(string propertyName)
        {
            var equal = Value == null ? null : propertyName + " = " + CommunityData.Quote(Value);
            return Join(new[] { equal, base.GetQuery(propertyName) });
        }
    }

    /// <summary>Matches when the property equals one of the values.</summary>
    [Serializable]
    public class StringInCriterion : CriterionBase
    {
        private readonly List<string> _values = new List<string>();

        public List<string> Values
        {
            get { return _values; }
        }

        public override string GetQuery(string propertyName)
        {
            if (Values.Count == 0)
            {
                return string.Empty;
            }
            var builder = new StringBuilder();
            foreach (var value in Values)
            {
                builder.Append(builder.Length == 0 ? "(" : ", ").Append(FormatValue(value));
            }
            return string.Format(CultureInfo.InvariantCulture, "{0} IN {1})", ParentQuery == null ? propertyName : ParentQuery.AssignedPropertyPath, builder);
        }

        /// <summary>The value as a quoted string literal.</summary>
        protected virtual string FormatValue(string value)
        {
            return CommunityData.Quote(value);
        }
    }

    [Serializable]
    public class AuthorCriterion : CriterionBase
    {
        private StringCriterion _email;
        private StringCriterion _name;

        public StringCriterion Email
        {
            get { return _email; }
            set { _email = Attach(value, "Email"); }
        }

        /// <summary>The author's user name.</summary>
        public StringCriterion Name
        {
            get { return _name; }
            set { _name = Attach(value, "Name"); }
        }
    }

    [Serializable]
    public class TagCriterion : CriterionBase
    {
        private StringCriterion _name;

        public StringCriterion Name
        {
            get { return _name; }
            set { _name = Attach(value, "Name"); }
        }
    }

    /// <summary>Matches one tag put on the entity.</summary>
    [Serializable]
    public class EntityTagCriterion : CriterionBase
    {
        private TagCriterion _tag;

        public TagCriterion Tag
        {
            get { return _tag; }
            set { _tag = Attach(value, "Tag"); }
        }
    }

    /// <summary>Matches entities carrying a tag for each added tag criterion.</summary>
    [Serializable]
    public class MultipleEntityTagCriterion : CriterionBase
    {
        internal IEnumerable<EntityTagCriterion> Tags
        {
            get { return Children.OfType<EntityTagCriterion>(); }
        }

        public void AddTag(EntityTagCriterion entityTag)
        {
            if (entityTag == null)
            {
                throw new ArgumentNullException("entityTag");
            }
            Append(entityTag);
        }
    }

    /// <summary>Criteria on the collection of tags of an entity.</summary>
    [Serializable]
    public class TagCollectionCriterion : CriterionBase
    {
        private MultipleEntityTagCriterion _containing;

        public MultipleEntityTagCriterion Containing
        {
            get { return _containing; }
            set { _containing = Attach(value, null); }
        }
    }

    public enum WildCardType
    {
        None,
        StartsWith,
        EndsWith,
        BothStartsAndEnds
    }

    /// <summary>
    /// Cache of query results: the ordered ids a query selected, kept until removed here or until a comment is added (a
    /// new comment may belong to any query, so all are dropped). A change or removal does not drop them: callers remove
    /// the queries it concerns.
    /// </summary>
    public class QueryHandler
    {
        private static readonly QueryHandler _instance = new QueryHandler();
        private readonly Dictionary<string, int[]> _results = new Dictionary<string, int[]>();

        protected QueryHandler()
        {
        }

        public static QueryHandler Instance
        {
            get { return _instance; }
        }

        /// <summary>Drops the cached result of the query (nothing for null).</summary>
        public virtual void RemoveQueryResultCache(IQuery query)
        {
            var criterion = query as CriterionBase;
            if (criterion == null)
            {
                return;
            }
            var key = criterion.CacheKey;
            lock (_results)
            {
                _results.Remove(key);
            }
        }

        internal void Clear()
        {
            lock (_results)
            {
                _results.Clear();
            }
        }

        internal int[] GetCachedResult(CriterionBase query)
        {
            int[] ids;
            lock (_results)
            {
                return _results.TryGetValue(query.CacheKey, out ids) ? ids : null;
            }
        }

        internal void SetCachedResult(CriterionBase query, int[] ids)
        {
            lock (_results)
            {
                _results[query.CacheKey] = ids;
            }
        }
    }
}
