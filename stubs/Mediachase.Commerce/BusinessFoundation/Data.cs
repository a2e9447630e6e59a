// Stand-in for the commerce host library (Mediachase.BusinessFoundation.Data*): entity objects, keys, filters, data context, business/entity managers, meta model and modules.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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

        /// <summary>Typed read of a property value; null/DBNull gives the default.</summary>
        protected T GetValue<T>(string name)
        {
            object value = this[name];
            return value == null || value == DBNull.Value ? default(T) : (T)value;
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

    /// <summary>The business-object data context of the current request/thread.</summary>
    public class DataContext
    {
        public DataContext(string connectionString)
        {
            ConnectionString = connectionString;
            MetaModel = new MetaClassManager();
        }

        public static DataContext Current { get; set; }

        public string ConnectionString { get; }

        public PrimaryKeyId CurrentUserId { get; set; }

        public MetaClassManager MetaModel { get; }
    }

    public static class EntityManager
    {
        public static T[] List<T>(string metaClassName, params FilterElement[] filters) where T : EntityObject
        {
            throw new NotImplementedException();
        }
    }
}

namespace Mediachase.BusinessFoundation.Data.Business
{
    public static class BusinessManager
    {
        public static EntityObject[] List(string metaClassName, FilterElement[] filters, SortingElement[] sorting)
        {
            throw new NotImplementedException();
        }

        public static void Update(EntityObject entity)
        {
            throw new NotImplementedException();
        }
    }
}

namespace Mediachase.BusinessFoundation.Data.Meta.Management
{
    public class MetaClassManager
    {
        internal MetaClassManager()
        {
        }

        public MetaClassManagerEditScope BeginEdit(string scope, AccessLevel accessLevel)
        {
            throw new NotImplementedException();
        }
    }

    public class MetaClassManagerEditScope : IDisposable
    {
        public void SaveChanges()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }
}

namespace Mediachase.BusinessFoundation.Data.Meta.Schema
{
    public class SchemaDocument
    {
        public void LoadDefault()
        {
            throw new NotImplementedException();
        }
    }

    public class SyncCommand
    {
    }

    public class SelectedElementCollection : Collection<string>
    {
        public bool IsSelectAllMode { get; set; }
    }

    public class MetaModelGenerator
    {
        public SchemaDocument Schema { get; set; }

        public SelectedElementCollection SelectedElements { get; } = new SelectedElementCollection();

        public XmlDocument Generate()
        {
            throw new NotImplementedException();
        }
    }

    public static class MetaModelSync
    {
        public static SyncCommand[] FindModifications(SchemaDocument schema, XmlDocument modified, XmlDocument original)
        {
            throw new NotImplementedException();
        }

        public static void Execute(SchemaDocument schema, SyncCommand[] commands)
        {
            throw new NotImplementedException();
        }
    }
}

namespace Mediachase.BusinessFoundation.Data.Modules
{
    public static class ModuleManager
    {
        public static void InitializeActiveModules()
        {
            throw new NotImplementedException();
        }
    }
}
