// Stand-in for the commerce host library (Mediachase.BusinessFoundation.Data, .Business): entity objects, keys, filters, business/entity managers (data context and meta model: MetaModel.cs).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Mediachase.BusinessFoundation.Data.Meta.Management;

namespace Mediachase.BusinessFoundation.Data
{
    public enum AccessLevel
    {
        Administer
    }

    /// <summary>Key of a business entity (wraps a Guid).</summary>
    [Serializable]
    public struct PrimaryKeyId : IEquatable<PrimaryKeyId>
    {
        private readonly Guid _value;

        public PrimaryKeyId(Guid value)
        {
            _value = value;
        }

        public static implicit operator PrimaryKeyId(Guid value) => new PrimaryKeyId(value);

        public static explicit operator Guid(PrimaryKeyId value) => value._value;

        public static bool operator ==(PrimaryKeyId left, PrimaryKeyId right) => left._value == right._value;

        public static bool operator !=(PrimaryKeyId left, PrimaryKeyId right) => left._value != right._value;

        public bool Equals(PrimaryKeyId other) => _value == other._value;

        public override bool Equals(object obj)
        {
            if (obj is PrimaryKeyId)
            {
                return Equals((PrimaryKeyId)obj);
            }
            if (obj is Guid)
            {
                return _value == (Guid)obj;
            }
            return false;
        }

        public override int GetHashCode() => _value.GetHashCode();

        public override string ToString() => _value.ToString();
    }

    public class EntityObjectProperty
    {
        public EntityObjectProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; set; }
    }

    /// <summary>Properties of an entity by name; an unknown name gives null.</summary>
    public class EntityObjectPropertyCollection : Collection<EntityObjectProperty>
    {
        public EntityObjectProperty this[string name]
        {
            get
            {
                foreach (var property in this)
                {
                    if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return property;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>A business entity: key, meta class name and property bag.</summary>
    public class EntityObject
    {
        public string MetaClassName { get; set; }

        public PrimaryKeyId? PrimaryKeyId { get; set; }

        public EntityObjectPropertyCollection Properties { get; } = new EntityObjectPropertyCollection();

        /// <summary>Typed read of a property value; null/DBNull gives the default. Stored numbers read as enums,
        /// Guids as PrimaryKeyId, other values are converted to the type.</summary>
        protected T GetValue<T>(string name)
        {
            object value = this[name];
            if (value == null || value == DBNull.Value) return default(T);
            if (value is T) return (T)value;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum) return (T)Enum.ToObject(type, value);
            if (type == typeof(PrimaryKeyId) && value is Guid) return (T)(object)new PrimaryKeyId((Guid)value);
            return (T)Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        public object this[string name]
        {
            get
            {
                var property = Properties[name];
                return property == null ? null : property.Value;
            }
            set
            {
                var property = Properties[name];
                if (property == null)
                {
                    Properties.Add(new EntityObjectProperty(name, value));
                }
                else
                {
                    property.Value = value;
                }
            }
        }
    }

    public enum FilterElementType
    {
        In
    }

    public class FilterElement
    {
        public static FilterElement Empty => new FilterElement();

        public string Source { get; set; }
        public FilterElementType Type { get; set; }
        public object Value { get; set; }
    }

    public class SortingElement
    {
        public static SortingElement Empty => new SortingElement();
    }

    public static class EntityManager
    {
        /// <summary>
        /// The entities of a meta class that pass all filters (an "In" filter keeps those whose
        /// Source property, e.g. "PrimaryKeyId", is among its values). "FolderElement" gives the
        /// asset files of the catalog data; other classes come from the entity store.
        /// </summary>
        public static T[] List<T>(string metaClassName, params FilterElement[] filters) where T : EntityObject
        {
            if (!string.Equals(metaClassName, "FolderElement", StringComparison.OrdinalIgnoreCase))
            {
                return EntityStore.List<T>(metaClassName).Where(e => Matches(e, filters)).ToArray();
            }
            var result = new System.Collections.Generic.List<T>();
            foreach (var record in Mediachase.Commerce.Catalog.CatalogStore.Current.FolderElements)
            {
                var entity = (T)Activator.CreateInstance(typeof(T));
                entity.MetaClassName = "FolderElement";
                entity.PrimaryKeyId = record.Id;
                entity["Name"] = record.Name;
                entity["Url"] = record.Url;
                if (Matches(entity, filters))
                {
                    result.Add(entity);
                }
            }
            return result.ToArray();
        }

        internal static bool Matches(EntityObject entity, FilterElement[] filters)
        {
            foreach (var filter in filters ?? new FilterElement[0])
            {
                if (filter == null || string.IsNullOrEmpty(filter.Source))
                {
                    continue;
                }
                object value = filter.Source == "PrimaryKeyId" ? (object)entity.PrimaryKeyId : entity[filter.Source];
                var text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                var values = filter.Value as System.Collections.IEnumerable;
                if (filter.Value is string || values == null)
                {
                    values = new[] { filter.Value };
                }
                var found = false;
                foreach (var candidate in values)
                {
                    if (string.Equals(Convert.ToString(candidate, System.Globalization.CultureInfo.InvariantCulture), text, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

namespace Mediachase.BusinessFoundation.Data.Business
{
    /// <summary>Business objects of any meta class (e.g. "GiftCard"), kept by the entity store of DataContext.Current.</summary>
    public static class BusinessManager
    {
        /// <summary>The entities of the class that pass all filters, in the order they were stored (sorting elements are not applied).</summary>
        public static EntityObject[] List(string metaClassName, FilterElement[] filters, SortingElement[] sorting)
        {
            return EntityStore.List<EntityObject>(metaClassName).Where(e => EntityManager.Matches(e, filters)).ToArray();
        }

        /// <summary>Stores the entity's properties; the entity must exist.</summary>
        public static void Update(EntityObject entity)
        {
            if (entity == null) throw new ArgumentNullException("entity");
            if (!entity.PrimaryKeyId.HasValue || EntityStore.Load<EntityObject>(entity.MetaClassName, (Guid)entity.PrimaryKeyId.Value) == null)
            {
                throw new ArgumentException("No stored " + entity.MetaClassName + " entity with key " + entity.PrimaryKeyId + ".");
            }
            EntityStore.Save(entity);
        }
    }
}
