// Stand-in for the commerce host library (Mediachase.BusinessFoundation.Data): where business entities (contacts, addresses, organizations, gift cards...) are kept.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mediachase.Data.Provider;

namespace Mediachase.BusinessFoundation.Data
{
    /// <summary>
    /// Keeps entities in the database of DataContext.Current: one BusinessEntity row per entity (meta class name and key)
    /// and one BusinessEntityField row per property, holding the value as invariant text and the name of its type.
    /// A loaded entity also gets a null property for each field its meta class declares (BusinessMetaField) but it lacks.
    /// </summary>
    internal static class EntityStore
    {
        private const string Select =
            "SELECT e.PrimaryKeyId, f.Name, f.Value, f.ValueType FROM BusinessEntity e " +
            "LEFT JOIN BusinessEntityField f ON f.MetaClassName = e.MetaClassName AND f.PrimaryKeyId = e.PrimaryKeyId " +
            "WHERE e.MetaClassName = @MetaClassName";

        /// <summary>The entity of the class with this key, or null.</summary>
        public static T Load<T>(string metaClassName, Guid key) where T : EntityObject
        {
            return Query<T>(metaClassName, " AND e.PrimaryKeyId = @Key", new DataParameter("Key", key, DataParameterType.UniqueIdentifier)).FirstOrDefault();
        }

        /// <summary>All entities of the class, in the order they were first stored.</summary>
        public static List<T> List<T>(string metaClassName) where T : EntityObject
        {
            return Query<T>(metaClassName, string.Empty);
        }

        /// <summary>The entities of the class whose field has this value (compared as stored text).</summary>
        public static List<T> ListWhere<T>(string metaClassName, string fieldName, object value) where T : EntityObject
        {
            string text, type;
            Encode(value, out text, out type);
            return Query<T>(metaClassName,
                " AND e.PrimaryKeyId IN (SELECT PrimaryKeyId FROM BusinessEntityField WHERE MetaClassName = @MetaClassName AND Name = @Name AND Value = @Value)",
                new DataParameter("Name", fieldName, DataParameterType.NVarChar, 256),
                new DataParameter("Value", text, DataParameterType.NVarChar));
        }

        /// <summary>Stores the entity (added if new) with exactly its current properties.</summary>
        public static void Save(EntityObject entity)
        {
            if (string.IsNullOrEmpty(entity.MetaClassName)) throw new ArgumentException("The entity has no meta class name.");
            if (!entity.PrimaryKeyId.HasValue) throw new ArgumentException("The entity has no key.");
            var key = (Guid)entity.PrimaryKeyId.Value;
            using (var scope = new TransactionScope())
            {
                Execute("INSERT OR IGNORE INTO BusinessEntity (MetaClassName, PrimaryKeyId) VALUES (@MetaClassName, @Key)", entity.MetaClassName, key);
                Execute("DELETE FROM BusinessEntityField WHERE MetaClassName = @MetaClassName AND PrimaryKeyId = @Key", entity.MetaClassName, key);
                foreach (var property in entity.Properties)
                {
                    string text, type;
                    Encode(property.Value, out text, out type);
                    Execute("INSERT INTO BusinessEntityField (MetaClassName, PrimaryKeyId, Name, Value, ValueType) VALUES (@MetaClassName, @Key, @Name, @Value, @ValueType)",
                        entity.MetaClassName, key,
                        new DataParameter("Name", property.Name, DataParameterType.NVarChar, 256),
                        new DataParameter("Value", text, DataParameterType.NVarChar),
                        new DataParameter("ValueType", type, DataParameterType.NVarChar, 50));
                }
                scope.Complete();
            }
        }

        /// <summary>Removes the entity and its fields; false if there was none.</summary>
        public static bool Delete(string metaClassName, Guid key)
        {
            bool found = Load<EntityObject>(metaClassName, key) != null;
            using (var scope = new TransactionScope())
            {
                Execute("DELETE FROM BusinessEntityField WHERE MetaClassName = @MetaClassName AND PrimaryKeyId = @Key", metaClassName, key);
                Execute("DELETE FROM BusinessEntity WHERE MetaClassName = @MetaClassName AND PrimaryKeyId = @Key", metaClassName, key);
                scope.Complete();
            }
            return found;
        }

        private static List<T> Query<T>(string metaClassName, string where, params DataParameter[] parameters) where T : EntityObject
        {
            var command = Command(Select + where + " ORDER BY e.rowid, f.rowid");
            command.Parameters.Add(new DataParameter("MetaClassName", metaClassName, DataParameterType.NVarChar, 256));
            command.Parameters.AddRange(parameters);
            var result = new List<T>();
            T entity = null;
            foreach (DataRow row in DataService.LoadTable(command).Rows)
            {
                var key = row["PrimaryKeyId"] is Guid ? (Guid)row["PrimaryKeyId"] : new Guid(row["PrimaryKeyId"].ToString());
                if (entity == null || entity.PrimaryKeyId != key)
                {
                    entity = (T)Activator.CreateInstance(typeof(T));
                    entity.MetaClassName = metaClassName;
                    entity.PrimaryKeyId = key;
                    result.Add(entity);
                }
                if (row["Name"] != DBNull.Value)
                {
                    entity[(string)row["Name"]] = Decode(row["Value"] as string, row["ValueType"] as string);
                }
            }
            if (result.Count > 0)
            {
                var fields = Command("SELECT Name FROM BusinessMetaField WHERE MetaClassName = @MetaClassName ORDER BY rowid");
                fields.Parameters.Add(new DataParameter("MetaClassName", metaClassName, DataParameterType.NVarChar, 256));
                var declared = DataService.LoadTable(fields).Rows.Cast<DataRow>().Select(r => (string)r["Name"]).ToList();
                foreach (var item in result)
                {
                    foreach (var name in declared.Where(n => item.Properties[n] == null))
                    {
                        item.Properties.Add(new EntityObjectProperty(name, null));
                    }
                }
            }
            return result;
        }

        /// <summary>A property value as stored text and type name (null for null).</summary>
        internal static void Encode(object value, out string text, out string type)
        {
            if (value == null || value == DBNull.Value)
            {
                text = null;
                type = null;
                return;
            }
            var enumType = value.GetType().IsEnum ? Enum.GetUnderlyingType(value.GetType()) : null;
            if (enumType != null) value = Convert.ChangeType(value, enumType, CultureInfo.InvariantCulture);
            if (value is PrimaryKeyId)
            {
                text = ((Guid)(PrimaryKeyId)value).ToString("D");
                type = "PrimaryKeyId";
            }
            else if (value is Guid)
            {
                text = ((Guid)value).ToString("D");
                type = "Guid";
            }
            else if (value is DateTime)
            {
                text = ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
                type = "DateTime";
            }
            else if (value is string || value is decimal || value is int || value is long || value is double || value is bool)
            {
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
                type = value.GetType().Name;
            }
            else
            {
                throw new NotSupportedException("A business entity property cannot hold a " + value.GetType().FullName + ".");
            }
        }

        private static object Decode(string text, string type)
        {
            if (text == null) return null;
            switch (type)
            {
                case "PrimaryKeyId": return new PrimaryKeyId(new Guid(text));
                case "Guid": return new Guid(text);
                case "DateTime": return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                case "Decimal": return decimal.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);
                case "Int32": return int.Parse(text, CultureInfo.InvariantCulture);
                case "Int64": return long.Parse(text, CultureInfo.InvariantCulture);
                case "Double": return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                case "Boolean": return bool.Parse(text);
                case "String": return text;
                default: throw new NotSupportedException("Unknown stored value type '" + type + "'.");
            }
        }

        private static DataCommand Command(string sql)
        {
            return new DataCommand { ConnectionString = DataContext.Current.ConnectionString, CommandType = CommandType.Text, CommandText = sql, Parameters = new DataParameters() };
        }

        private static void Execute(string sql, string metaClassName, Guid key, params DataParameter[] parameters)
        {
            var command = Command(sql);
            command.Parameters.Add(new DataParameter("MetaClassName", metaClassName, DataParameterType.NVarChar, 256));
            command.Parameters.Add(new DataParameter("Key", key, DataParameterType.UniqueIdentifier));
            command.Parameters.AddRange(parameters);
            DataService.ExecuteNonExec(command);
        }
    }
}
