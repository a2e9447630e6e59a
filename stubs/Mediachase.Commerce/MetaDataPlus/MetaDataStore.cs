// Stand-in for the commerce host library (Mediachase.MetaDataPlus): the meta classes restored from backup files, kept in the MetaClass, MetaField and MetaFieldAttribute tables.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Mediachase.Commerce.Core;
using Mediachase.Data.Provider;
using Mediachase.MetaDataPlus.Configurator;

namespace Mediachase.MetaDataPlus
{
    /// <summary>
    /// Backup files: &lt;MetaDataBackup&gt; holding &lt;MetaClass Id Name FriendlyName Description&gt; elements, each holding
    /// &lt;MetaField Name FriendlyName Description Type IsSystem&gt; elements with &lt;Attribute Name Value&gt; children.
    /// Restoring adds the classes and fields that are missing (a class keeps the file's Id when it has one) and updates
    /// the names, descriptions and attributes of those that exist.
    /// </summary>
    internal static class MetaDataStore
    {
        /// <summary>
        /// All restore writes run inside one TransactionScope, which completes only after every
        /// class has been processed. A missing Name or a bad root element throws and leaves nothing
        /// committed. Classes and fields are looked up first and then either updated or inserted,
        /// and field attributes are upserted by INSERT OR REPLACE, so running the same file twice
        /// changes nothing further. The SQL is SQLite-style (last_insert_rowid, COLLATE NOCASE),
        /// and every parameter is sent typed as NVarChar. Find rebuilds a MetaClass by reading its
        /// fields in MetaFieldId order, attaching each field's attribute rows, and adding fields
        /// that are not system fields to UserMetaFields as well.
        /// </summary>
        public static void Restore(string filePath)
        {
            var root = XDocument.Load(filePath).Root;
            if (root == null || root.Name != "MetaDataBackup") throw new InvalidDataException(filePath + ": the root element is not MetaDataBackup.");
            using (var scope = new TransactionScope())
            {
                foreach (var metaClass in root.Elements("MetaClass"))
                {
                    string name = Required(metaClass, "Name");
                    var found = Query("SELECT MetaClassId FROM MetaClass WHERE Name = @Name", P("Name", name));
                    int classId;
                    if (found.Rows.Count > 0)
                    {
                        classId = (int)found.Rows[0][0];
                        Execute("UPDATE MetaClass SET FriendlyName = @FriendlyName, Description = @Description WHERE MetaClassId = @Id",
                            P("FriendlyName", (string)metaClass.Attribute("FriendlyName") ?? name), P("Description", (string)metaClass.Attribute("Description")), P("Id", classId));
                    }
                    else
                    {
                        classId = Insert("INSERT INTO MetaClass (MetaClassId, Name, FriendlyName, Description) VALUES (@Id, @Name, @FriendlyName, @Description)",
                            P("Id", (int?)metaClass.Attribute("Id")), P("Name", name), P("FriendlyName", (string)metaClass.Attribute("FriendlyName") ?? name),
                            P("Description", (string)metaClass.Attribute("Description")));
                    }
                    foreach (var metaField in metaClass.Elements("MetaField"))
                    {
                        string fieldName = Required(metaField, "Name");
                        var values = new[]
                        {
                            P("FriendlyName", (string)metaField.Attribute("FriendlyName") ?? fieldName),
                            P("Description", (string)metaField.Attribute("Description")),
                            P("DataType", (string)metaField.Attribute("Type")),
                            P("IsSystem", (bool?)metaField.Attribute("IsSystem") ?? false),
                            P("ClassId", classId),
                            P("Name", fieldName)
                        };
                        var field = Query("SELECT MetaFieldId FROM MetaField WHERE MetaClassId = @ClassId AND Name = @Name", P("ClassId", classId), P("Name", fieldName));
                        int fieldId;
                        if (field.Rows.Count > 0)
                        {
                            fieldId = (int)field.Rows[0][0];
                            Execute("UPDATE MetaField SET FriendlyName = @FriendlyName, Description = @Description, DataType = @DataType, IsSystem = @IsSystem " +
                                    "WHERE MetaClassId = @ClassId AND Name = @Name", values);
                        }
                        else
                        {
                            fieldId = Insert("INSERT INTO MetaField (MetaClassId, Name, FriendlyName, Description, DataType, IsSystem) " +
                                             "VALUES (@ClassId, @Name, @FriendlyName, @Description, @DataType, @IsSystem)", values);
                        }
                        foreach (var attribute in metaField.Elements("Attribute"))
                        {
                            Execute("INSERT OR REPLACE INTO MetaFieldAttribute (MetaFieldId, Name, Value) VALUES (@FieldId, @Name, @Value)",
                                P("FieldId", fieldId), P("Name", Required(attribute, "Name")), P("Value", (string)attribute.Attribute("Value")));
                        }
                    }
                }
                scope.Complete();
            }
        }

        /// <summary>The restored meta class with this id; null if none.</summary>
        public static MetaClass Find(int metaClassId)
        {
            return Find("MetaClassId = @Key", P("Key", metaClassId));
        }

        /// <summary>The restored meta class with this name (ignoring case); null if none.</summary>
        public static MetaClass Find(string name)
        {
            return Find("Name = @Key COLLATE NOCASE", P("Key", name));
        }

        private static MetaClass Find(string where, DataParameter key)
        {
            var classes = Query("SELECT MetaClassId, Name, FriendlyName FROM MetaClass WHERE " + where, key);
            if (classes.Rows.Count == 0) return null;
            int classId = (int)classes.Rows[0]["MetaClassId"];
            var metaClass = new MetaClass { Name = (string)classes.Rows[0]["Name"], FriendlyName = classes.Rows[0]["FriendlyName"] as string };
            var attributes = Query("SELECT a.MetaFieldId, a.Name, a.Value FROM MetaFieldAttribute a JOIN MetaField f ON f.MetaFieldId = a.MetaFieldId WHERE f.MetaClassId = @ClassId",
                P("ClassId", classId)).Rows.Cast<DataRow>().ToList();
            foreach (DataRow row in Query("SELECT MetaFieldId, Name, FriendlyName, Description, IsSystem FROM MetaField WHERE MetaClassId = @ClassId ORDER BY MetaFieldId",
                         P("ClassId", classId)).Rows)
            {
                var field = new MetaField { Name = (string)row["Name"], FriendlyName = row["FriendlyName"] as string, Description = row["Description"] as string };
                foreach (var attribute in attributes.Where(a => (int)a["MetaFieldId"] == (int)row["MetaFieldId"]))
                {
                    field.Attributes[(string)attribute["Name"]] = attribute["Value"] as string;
                }
                metaClass.MetaFields.Add(field);
                if (!(bool)row["IsSystem"]) metaClass.UserMetaFields.Add(field);
            }
            return metaClass;
        }

        private static string Required(XElement element, string attribute)
        {
            string value = (string)element.Attribute(attribute);
            if (string.IsNullOrEmpty(value)) throw new InvalidDataException("A " + element.Name + " element without " + attribute + ": " + element);
            return value;
        }

        private static DataParameter P(string name, object value)
        {
            return new DataParameter(name, value, DataParameterType.NVarChar);
        }

        private static DataCommand Command(string sql, DataParameter[] parameters)
        {
            var command = new DataCommand
            {
                ConnectionString = CoreConfiguration.Instance.Connection.AppDatabase,
                CommandType = CommandType.Text,
                CommandText = sql,
                Parameters = new DataParameters()
            };
            command.Parameters.AddRange(parameters);
            return command;
        }

        private static DataTable Query(string sql, params DataParameter[] parameters)
        {
            return DataService.LoadTable(Command(sql, parameters));
        }

        private static void Execute(string sql, params DataParameter[] parameters)
        {
            DataService.ExecuteNonExec(Command(sql, parameters));
        }

        /// <summary>Runs an INSERT (inside the caller's transaction scope) and returns the new row's id.</summary>
        private static int Insert(string sql, params DataParameter[] parameters)
        {
            return Convert.ToInt32(DataService.LoadTable(Command(sql + "; SELECT last_insert_rowid()", parameters)).Rows[0][0]);
        }
    }
}
