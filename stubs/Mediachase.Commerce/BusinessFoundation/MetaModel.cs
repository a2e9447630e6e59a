// Stand-in for the commerce host library (Mediachase.BusinessFoundation.Data, .Meta.Management, .Meta.Schema, .Modules): the business-object data context and meta model, kept in the BusinessMetaClass and BusinessMetaField tables.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Xml;
using Mediachase.BusinessFoundation.Data.Meta.Management;
using Mediachase.BusinessFoundation.Data.Meta.Schema;
using Mediachase.Commerce.Core;
using Mediachase.Data.Provider;

namespace Mediachase.BusinessFoundation.Data
{
    /// <summary>The business-object data context: the database of the business objects and their meta model.</summary>
    public class DataContext
    {
        private static DataContext _current;

        /// <summary>The database: a connection string, or the name of one in connectionStrings; empty: the commerce database.</summary>
        public DataContext(string connectionString)
        {
            var named = string.IsNullOrEmpty(connectionString) ? null : ConfigurationManager.ConnectionStrings[connectionString];
            ConnectionString = named != null ? named.ConnectionString
                : string.IsNullOrEmpty(connectionString) ? CoreConfiguration.Instance.Connection.AppDatabase : connectionString;
            MetaModel = new MetaClassManager(this);
        }

        /// <summary>The context in use; until one is set, a context over the commerce database.</summary>
        public static DataContext Current
        {
            get { return _current ?? (_current = new DataContext(null)); }
            set { _current = value; }
        }

        public string ConnectionString { get; }

        public PrimaryKeyId CurrentUserId { get; set; }

        public MetaClassManager MetaModel { get; }
    }
}

namespace Mediachase.BusinessFoundation.Data.Meta.Management
{
    /// <summary>The meta model of a data context: business-object classes and their fields.</summary>
    public class MetaClassManager
    {
        internal MetaClassManager(DataContext context)
        {
            Context = context;
        }

        internal DataContext Context { get; }

        /// <summary>The open edit, if any.</summary>
        internal MetaClassManagerEditScope EditScope { get; private set; }

        /// <summary>Opens an edit of the model; changes made in it are stored by SaveChanges. One edit at a time.</summary>
        public MetaClassManagerEditScope BeginEdit(string scope, AccessLevel accessLevel)
        {
            if (EditScope != null)
            {
                throw new InvalidOperationException("The meta model is already being edited.");
            }
            EditScope = new MetaClassManagerEditScope(this);
            return EditScope;
        }

        internal void EndEdit(MetaClassManagerEditScope scope)
        {
            if (EditScope == scope) EditScope = null;
        }

        /// <summary>The stored classes (name, friendly name, plural name) and fields (class, name, friendly name, data type, nullable).</summary>
        internal DataTable LoadClasses()
        {
            return DataService.LoadTable(Command("SELECT Name, FriendlyName, PluralName FROM BusinessMetaClass ORDER BY Name"));
        }

        internal DataTable LoadFields()
        {
            return DataService.LoadTable(Command("SELECT MetaClassName, Name, FriendlyName, DataType, IsNullable FROM BusinessMetaField ORDER BY MetaClassName, rowid"));
        }

        internal DataCommand Command(string sql)
        {
            return new DataCommand { ConnectionString = Context.ConnectionString, CommandType = CommandType.Text, CommandText = sql, Parameters = new DataParameters() };
        }
    }

    /// <summary>An edit of the meta model: collects changes; SaveChanges stores them at once, Dispose ends the edit (dropping unsaved changes).</summary>
    public class MetaClassManagerEditScope : IDisposable
    {
        private readonly MetaClassManager _manager;

        internal MetaClassManagerEditScope(MetaClassManager manager)
        {
            _manager = manager;
        }

        internal List<SyncCommand> Pending { get; } = new List<SyncCommand>();

        public void SaveChanges()
        {
            using (var scope = new TransactionScope())
            {
                foreach (var command in Pending)
                {
                    DataService.ExecuteNonExec(command.ToDataCommand(_manager));
                }
                scope.Complete();
            }
            Pending.Clear();
        }

        public void Dispose()
        {
            Pending.Clear();
            _manager.EndEdit(this);
        }
    }
}

namespace Mediachase.BusinessFoundation.Data.Meta.Schema
{
    /// <summary>
    /// Describes meta model documents: &lt;MetaModel&gt; holding &lt;MetaClass Name FriendlyName PluralName&gt; elements,
    /// each holding &lt;MetaField Name FriendlyName Type IsNullable&gt; elements; Type is one of the schema's data types.
    /// </summary>
    public class SchemaDocument
    {
        private readonly HashSet<string> _dataTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Loads the default schema (its data types).</summary>
        public void LoadDefault()
        {
            _dataTypes.UnionWith(new[] { "Text", "LongText", "Integer", "Decimal", "Currency", "Float", "DateTime", "Date", "Boolean", "Guid", "Email", "Url" });
        }

        internal void CheckLoaded()
        {
            if (_dataTypes.Count == 0) throw new InvalidOperationException("The schema is not loaded.");
        }

        internal void CheckDataType(string className, string fieldName, string dataType)
        {
            if (dataType == null || !_dataTypes.Contains(dataType))
            {
                throw new ArgumentException(string.Format("Unknown data type '{0}' of meta field {1}.{2}.", dataType, className, fieldName));
            }
        }
    }

    /// <summary>One change of the meta model: a new class (FieldName null) or a new field of a class.</summary>
    public class SyncCommand
    {
        internal string ClassName { get; set; }
        internal string FieldName { get; set; }
        internal string FriendlyName { get; set; }
        internal string PluralName { get; set; }
        internal string DataType { get; set; }
        internal bool IsNullable { get; set; }

        internal DataCommand ToDataCommand(MetaClassManager manager)
        {
            if (FieldName == null)
            {
                var command = manager.Command("INSERT INTO BusinessMetaClass (Name, FriendlyName, PluralName) VALUES (@Name, @FriendlyName, @PluralName)");
                command.Parameters.Add(new DataParameter("Name", ClassName, DataParameterType.NVarChar, 256));
                command.Parameters.Add(new DataParameter("FriendlyName", FriendlyName, DataParameterType.NVarChar, 256));
                command.Parameters.Add(new DataParameter("PluralName", PluralName, DataParameterType.NVarChar, 256));
                return command;
            }
            var field = manager.Command("INSERT INTO BusinessMetaField (MetaClassName, Name, FriendlyName, DataType, IsNullable) VALUES (@MetaClassName, @Name, @FriendlyName, @DataType, @IsNullable)");
            field.Parameters.Add(new DataParameter("MetaClassName", ClassName, DataParameterType.NVarChar, 256));
            field.Parameters.Add(new DataParameter("Name", FieldName, DataParameterType.NVarChar, 256));
            field.Parameters.Add(new DataParameter("FriendlyName", FriendlyName, DataParameterType.NVarChar, 256));
            field.Parameters.Add(new DataParameter("DataType", DataType, DataParameterType.NVarChar, 50));
            field.Parameters.Add(new DataParameter("IsNullable", IsNullable, DataParameterType.Int));
            return field;
        }
    }

    /// <summary>Names of the classes to export.</summary>
    public class SelectedElementCollection : Collection<string>
    {
        /// <summary>Export every class, whatever the names.</summary>
        public bool IsSelectAllMode { get; set; }
    }

    /// <summary>Exports the meta model of DataContext.Current as a meta model document.</summary>
    public class MetaModelGenerator
    {
        public SchemaDocument Schema { get; set; }

        public SelectedElementCollection SelectedElements { get; } = new SelectedElementCollection();

        public XmlDocument Generate()
        {
            if (Schema == null) throw new InvalidOperationException("No schema set.");
            Schema.CheckLoaded();
            var model = DataContext.Current.MetaModel;
            var fields = model.LoadFields().Rows.Cast<DataRow>().ToList();
            var document = new XmlDocument();
            var root = document.AppendChild(document.CreateElement("MetaModel"));
            foreach (DataRow row in model.LoadClasses().Rows)
            {
                string name = (string)row["Name"];
                if (!SelectedElements.IsSelectAllMode && !SelectedElements.Contains(name, StringComparer.OrdinalIgnoreCase)) continue;
                var metaClass = (XmlElement)root.AppendChild(document.CreateElement("MetaClass"));
                metaClass.SetAttribute("Name", name);
                metaClass.SetAttribute("FriendlyName", row["FriendlyName"] as string ?? string.Empty);
                metaClass.SetAttribute("PluralName", row["PluralName"] as string ?? string.Empty);
                foreach (var fieldRow in fields.Where(f => string.Equals((string)f["MetaClassName"], name, StringComparison.OrdinalIgnoreCase)))
                {
                    var field = (XmlElement)metaClass.AppendChild(document.CreateElement("MetaField"));
                    field.SetAttribute("Name", (string)fieldRow["Name"]);
                    field.SetAttribute("FriendlyName", fieldRow["FriendlyName"] as string ?? string.Empty);
                    field.SetAttribute("Type", (string)fieldRow["DataType"]);
                    field.SetAttribute("IsNullable", ((bool)fieldRow["IsNullable"]).ToString());
                }
            }
            return document;
        }
    }

    public static class MetaModelSync
    {
        /// <summary>The changes that bring the original model to the modified one: the classes it lacks, then the fields
        /// its classes lack (classes and fields are matched by name, ignoring case).</summary>
        public static SyncCommand[] FindModifications(SchemaDocument schema, XmlDocument modified, XmlDocument original)
        {
            schema.CheckLoaded();
            var commands = new List<SyncCommand>();
            var originalClasses = Classes(original);
            foreach (var metaClass in Classes(modified))
            {
                string className = metaClass.GetAttribute("Name");
                var existing = originalClasses.FirstOrDefault(c => string.Equals(c.GetAttribute("Name"), className, StringComparison.OrdinalIgnoreCase));
                if (existing == null)
                {
                    commands.Add(new SyncCommand
                    {
                        ClassName = className,
                        FriendlyName = Attribute(metaClass, "FriendlyName", className),
                        PluralName = Attribute(metaClass, "PluralName", className)
                    });
                }
                else
                {
                    className = existing.GetAttribute("Name");
                }
                foreach (XmlElement field in metaClass.SelectNodes("MetaField"))
                {
                    string fieldName = field.GetAttribute("Name");
                    if (existing != null && existing.SelectNodes("MetaField").Cast<XmlElement>()
                            .Any(f => string.Equals(f.GetAttribute("Name"), fieldName, StringComparison.OrdinalIgnoreCase)))
                    {
                        continue;
                    }
                    string dataType = field.GetAttribute("Type");
                    schema.CheckDataType(className, fieldName, dataType);
                    commands.Add(new SyncCommand
                    {
                        ClassName = className,
                        FieldName = fieldName,
                        FriendlyName = Attribute(field, "FriendlyName", fieldName),
                        DataType = dataType,
                        IsNullable = !string.Equals(field.GetAttribute("IsNullable"), bool.FalseString, StringComparison.OrdinalIgnoreCase)
                    });
                }
            }
            return commands.ToArray();
        }

        /// <summary>Adds the changes to the open edit of DataContext.Current's meta model.</summary>
        public static void Execute(SchemaDocument schema, SyncCommand[] commands)
        {
            var scope = DataContext.Current.MetaModel.EditScope;
            if (scope == null)
            {
                throw new InvalidOperationException("The meta model is changed only inside DataContext.Current.MetaModel.BeginEdit.");
            }
            scope.Pending.AddRange(commands);
        }

        private static List<XmlElement> Classes(XmlDocument document)
        {
            if (document.DocumentElement == null || document.DocumentElement.Name != "MetaModel")
            {
                throw new ArgumentException("Not a meta model document (root element MetaModel).");
            }
            var classes = document.DocumentElement.SelectNodes("MetaClass").Cast<XmlElement>().ToList();
            var nameless = classes.FirstOrDefault(c => string.IsNullOrEmpty(c.GetAttribute("Name")) || c.SelectNodes("MetaField").Cast<XmlElement>().Any(f => string.IsNullOrEmpty(f.GetAttribute("Name"))));
            if (nameless != null) throw new ArgumentException("A meta class or field without a Name: " + nameless.OuterXml);
            return classes;
        }

        private static string Attribute(XmlElement element, string name, string fallback)
        {
            string value = element.GetAttribute(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}

namespace Mediachase.BusinessFoundation.Data.Modules
{
    public static class ModuleManager
    {
        /// <summary>Starts the active business-object modules; the stand-in has none, so there is nothing to start.</summary>
        public static void InitializeActiveModules()
        {
        }
    }
}
