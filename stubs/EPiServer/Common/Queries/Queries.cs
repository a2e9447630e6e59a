// Stand-in for the community host library (EPiServer.Common.Queries): query criteria, sort orders and the query-result cache.
// A criterion assigned to a property of another criterion knows its parent and its property path
// (e.g. "Author.Email"), so that a store can turn a query into a filter expression.
using System;
using System.Collections.Generic;
using System.Globalization;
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

        public T GetParameterValue<T>(string name)
        {
            object value;
            return _parameters.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        public void SetParameterValue(string name, object value)
        {
            _parameters[name] = value;
        }

        /// <summary>Filter expression of this criterion over the given property.</summary>
        public virtual string GetQuery(string propertyName)
        {
            throw new NotImplementedException();
        }

        /// <summary>Makes this criterion the parent of child; propertyName null keeps the parent's path.</summary>
        protected T Attach<T>(T child, string propertyName) where T : CriterionBase
        {
            if (child != null)
            {
                child.ParentQuery = this;
                child._propertyName = propertyName;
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

    [Serializable]
    public class DateTimeCriterion : CriterionBase
    {
    }

    [Serializable]
    public class EntityStatusCriterion : CriterionBase
    {
        public EntityStatus Value { get; set; }
    }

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
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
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

    /// <summary>Matches entities carrying all the added tags.</summary>
    [Serializable]
    public class MultipleEntityTagCriterion : CriterionBase
    {
        private readonly List<EntityTagCriterion> _tags = new List<EntityTagCriterion>();

        internal IList<EntityTagCriterion> Tags
        {
            get { return _tags; }
        }

        public void AddTag(EntityTagCriterion entityTag)
        {
            _tags.Add(Attach(entityTag, null));
        }
    }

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

    /// <summary>Cache of query results; results of a query are kept until removed here.</summary>
    public class QueryHandler
    {
        private static readonly QueryHandler _instance = new QueryHandler();

        protected QueryHandler()
        {
        }

        public static QueryHandler Instance
        {
            get { return _instance; }
        }

        public virtual void RemoveQueryResultCache(IQuery query)
        {
            throw new NotImplementedException();
        }
    }
}
