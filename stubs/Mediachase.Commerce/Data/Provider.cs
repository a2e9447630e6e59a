// Stand-in for the commerce host library (Mediachase.Data.Provider): data commands, parameters and the data service, on SQLite.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace Mediachase.Data.Provider
{
    public enum DataParameterType
    {
        Int,
        NVarChar,
        UniqueIdentifier
    }

    public class DataParameter
    {
        public DataParameter(string name, object value, DataParameterType dataType)
            : this(name, value, dataType, 0)
        {
        }

        public DataParameter(string name, object value, DataParameterType dataType, int size)
        {
            Name = name;
            Value = value;
            DataType = dataType;
            Size = size;
        }

        public string Name { get; set; }
        public object Value { get; set; }
        public DataParameterType DataType { get; set; }
        public int Size { get; set; }
    }

    public class DataParameters : List<DataParameter>
    {
    }

    public class DataCommand
    {
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public string ConnectionString { get; set; }
        public DataSet DataSet { get; set; }
        public DataParameters Parameters { get; set; }
    }

    public class DataResult
    {
        public DataSet DataSet { get; set; }
    }

    /// <summary>
    /// Runs commands on the SQLite database named by the connection string ("Data Source=|DataDirectory|/Commerce.db";
    /// |DataDirectory| is the site's App_Data). A missing database file is created from App_Data/Schema.sql. SQL text
    /// runs as given, with its @parameters; a stored procedure name runs the SQL the stand-in holds for it. Columns
    /// declared INTEGER read as Int32 (the host's int).
    /// </summary>
    public static class DataService
    {
        private static readonly Dictionary<string, string> _procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "ecf_ApplicationByName", "SELECT ApplicationId, Name, IsActive FROM Application WHERE Name = @Name" },
            { "cms_TemplatesLoadById", "SELECT TemplateId, Name, FriendlyName, Path, ApplicationId, TemplateType, LanguageCode FROM main_Templates " +
                                       "WHERE ApplicationId = @ApplicationId AND (@TemplateId = 0 OR TemplateId = @TemplateId) ORDER BY TemplateId" },
            // Mail lists (EPiServer.Common.Data.DatabaseHandler binds its positional arguments as @p0, @p1, ...).
            { "spEPiServerMailAddRecipient", "INSERT INTO MailRecipient (Email, IsUnsubscribed, RecipientContainerId) VALUES (@p0, @p1, @p2); " +
                                             "SELECT RecipientId FROM MailRecipient WHERE rowid = last_insert_rowid()" },
            { "spEPiServerMailUpdateRecipientContainer", "UPDATE MailRecipientContainer SET Name = @p1, NumOfRecipients = @p2 WHERE ID = @p0" },
        };

        private static readonly HashSet<string> _ready = new HashSet<string>(StringComparer.Ordinal);

        /// <summary>Rows affected.</summary>
        public static int ExecuteNonExec(DataCommand command)
        {
            return Run(command, c => c.ExecuteNonQuery());
        }

        /// <summary>Fills command.DataSet (or a new DataSet) with one table per result set.</summary>
        public static DataResult LoadDataSet(DataCommand command)
        {
            var dataSet = command.DataSet ?? new DataSet();
            Run(command, c =>
            {
                using (var reader = c.ExecuteReader())
                {
                    do
                    {
                        var table = Read(reader);
                        table.TableName = dataSet.Tables.Count == 0 ? "Table" : "Table" + dataSet.Tables.Count.ToString(CultureInfo.InvariantCulture);
                        dataSet.Tables.Add(table);
                    }
                    while (reader.NextResult());
                }
                return 0;
            });
            return new DataResult { DataSet = dataSet };
        }

        /// <summary>The first result set of the command.</summary>
        public static DataTable LoadTable(DataCommand command)
        {
            return Run(command, c =>
            {
                using (var reader = c.ExecuteReader())
                {
                    return Read(reader);
                }
            });
        }

        /// <summary>The value to bind for a parameter or column value: Guids as their text form, null as DBNull.</summary>
        internal static object ToDb(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is Guid) return ((Guid)value).ToString("D");
            return value;
        }

        private static T Run<T>(DataCommand command, Func<SqliteCommand, T> action)
        {
            if (command == null) throw new ArgumentNullException("command");
            string connectionString = Prepare(command.ConnectionString);
            var connection = TransactionScope.Enlist(connectionString);
            bool owned = connection == null;
            if (owned)
            {
                connection = new SqliteConnection(connectionString);
                connection.Open();
            }
            try
            {
                using (var sqlCommand = connection.CreateCommand())
                {
                    sqlCommand.CommandText = CommandText(command);
                    foreach (var parameter in command.Parameters ?? new DataParameters())
                    {
                        string name = parameter.Name.StartsWith("@", StringComparison.Ordinal) ? parameter.Name : "@" + parameter.Name;
                        // Only the name and value of each DataParameter reach the SQLite
                        // parameter; DataType and Size are ignored in this stub, unlike the host
                        // library, which uses them to set the provider parameter's type and size.
                        sqlCommand.Parameters.Add(new SqliteParameter(name, ToDb(parameter.Value)));
                    }
                    return action(sqlCommand);
                }
            }
            finally
            {
                if (owned) connection.Dispose();
            }
        }

        private static string CommandText(DataCommand command)
        {
            if (command.CommandType != CommandType.StoredProcedure) return command.CommandText;
            string name = (command.CommandText ?? string.Empty).Trim().TrimStart('[').TrimEnd(']');
            if (name.StartsWith("dbo].[", StringComparison.OrdinalIgnoreCase)) name = name.Substring(6);
            string sql;
            // A name missing from the fixed procedure table throws ArgumentException in this stub,
            // unlike the host library, which hands the name to the database and runs the stored
            // procedure held there.
            if (!_procedures.TryGetValue(name, out sql)) throw new ArgumentException("Unknown stored procedure: " + command.CommandText);
            return sql;
        }

        private static DataTable Read(IDataReader reader)
        {
            var table = new DataTable();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var type = reader.GetFieldType(i) ?? typeof(object);
                if (type == typeof(long) && string.Equals(reader.GetDataTypeName(i), "INTEGER", StringComparison.OrdinalIgnoreCase)) type = typeof(int);
                string name = reader.GetName(i);
                while (table.Columns.Contains(name)) name += "1";
                table.Columns.Add(name, type);
            }
            var values = new object[reader.FieldCount];
            while (reader.Read())
            {
                for (int i = 0; i < values.Length; i++)
                {
                    object value = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
                    values[i] = TableStore.Convert(value, table.Columns[i].DataType);
                }
                table.Rows.Add(values);
            }
            table.AcceptChanges();
            return table;
        }

        /// <summary>Resolves |DataDirectory| and creates the database from App_Data/Schema.sql when the file is missing.</summary>
        private static string Prepare(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString)) throw new ArgumentException("No connection string given.");
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            object source;
            if (!builder.TryGetValue("Data Source", out source) || string.IsNullOrEmpty(source as string))
            {
                throw new ArgumentException("The connection string names no Data Source: " + connectionString);
            }
            string file = (string)source;
            const string DataDirectory = "|DataDirectory|";
            if (file.StartsWith(DataDirectory, StringComparison.OrdinalIgnoreCase))
            {
                string folder = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (string.IsNullOrEmpty(folder)) folder = Mediachase.Commerce.HostState.MapPath("App_Data");
                file = Path.Combine(folder, file.Substring(DataDirectory.Length).TrimStart('/', '\\'));
            }
            file = Path.GetFullPath(file);
            builder["Data Source"] = file;
            // Work joins this stand-in's own TransactionScope only, never a System.Transactions transaction left on the thread.
            builder["Enlist"] = "False";
            string resolved = builder.ConnectionString;
            lock (_ready)
            {
                if (!_ready.Contains(file))
                {
                    // The stub creates a missing database file by running App_Data/Schema.sql; the
                    // host library does not create databases and needs the database to exist
                    // already.
                    if (!File.Exists(file)) Create(file, resolved);
                    _ready.Add(file);
                }
            }
            return resolved;
        }

        private static void Create(string file, string connectionString)
        {
            string schema = File.ReadAllText(Mediachase.Commerce.HostState.MapPath("App_Data/Schema.sql"));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            try
            {
                using (var connection = new SqliteConnection(connectionString))
                {
                    connection.Open();
                    using (var transaction = connection.BeginTransaction())
                    using (var command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        command.CommandText = schema;
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                }
            }
            catch
            {
                File.Delete(file);
                throw;
            }
        }
    }

    /// <summary>Groups data commands on one connection per database; disposing without Complete rolls the work back.
    /// A scope opened inside another joins it; the outermost scope commits.</summary>
    public class TransactionScope : IDisposable
    {
        [ThreadStatic]
        private static Ambient _ambient;

        private readonly bool _owner;
        private bool _complete;
        private bool _disposed;

        public TransactionScope()
        {
            if (_ambient == null)
            {
                _ambient = new Ambient();
                _owner = true;
            }
        }

        public void Complete()
        {
            _complete = true;
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            var ambient = _ambient;
            if (ambient == null) return;
            if (!_complete) ambient.Doomed = true;
            if (!_owner) return;
            _ambient = null;
            foreach (var pair in ambient.Connections)
            {
                try
                {
                    if (ambient.Doomed) pair.Value.Rollback();
                    else pair.Value.Commit();
                }
                finally
                {
                    pair.Key.Dispose();
                }
            }
        }

        /// <summary>The scope's open connection to this database (opened with a transaction on first use), or null outside a scope.</summary>
        internal static SqliteConnection Enlist(string connectionString)
        {
            var ambient = _ambient;
            if (ambient == null) return null;
            var connection = ambient.Connections.Keys.FirstOrDefault(c => c.ConnectionString == connectionString);
            if (connection == null)
            {
                connection = new SqliteConnection(connectionString);
                connection.Open();
                ambient.Connections.Add(connection, connection.BeginTransaction());
            }
            return connection;
        }

        private class Ambient
        {
            public readonly Dictionary<SqliteConnection, SqliteTransaction> Connections = new Dictionary<SqliteConnection, SqliteTransaction>();
            public bool Doomed;
        }
    }

    /// <summary>Loads host DataSet tables from, and writes their changes to, the database table of the same name.</summary>
    internal static class TableStore
    {
        /// <summary>Adds the rows of the query to the table (columns matched by name), as unchanged rows.</summary>
        public static void Fill(DataTable table, string connectionString, string sql, params DataParameter[] parameters)
        {
            var command = new DataCommand { ConnectionString = connectionString, CommandType = CommandType.Text, CommandText = sql, Parameters = new DataParameters() };
            command.Parameters.AddRange(parameters);
            var source = DataService.LoadTable(command);
            foreach (DataRow sourceRow in source.Rows)
            {
                var row = table.NewRow();
                foreach (DataColumn column in source.Columns)
                {
                    var target = table.Columns[column.ColumnName];
                    if (target != null) row[target] = Convert(sourceRow[column], target.DataType);
                }
                table.Rows.Add(row);
            }
            table.AcceptChanges();
        }

        /// <summary>Writes the table's deleted, changed and added rows (in that order), then accepts them. An added row
        /// gets the database's value of its auto-increment column.</summary>
        public static void Save(DataTable table, string connectionString)
        {
            var rows = table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Unchanged).ToList();
            if (rows.Count == 0) return;
            var keys = table.PrimaryKey.Length > 0 ? table.PrimaryKey : table.Columns.Cast<DataColumn>().ToArray();
            var columns = table.Columns.Cast<DataColumn>().ToList();
            using (var scope = new TransactionScope())
            {
                foreach (var row in rows.Where(r => r.RowState == DataRowState.Deleted))
                {
                    var parameters = new DataParameters();
                    string where = Where(keys, row, parameters);
                    Execute(connectionString, "DELETE FROM " + table.TableName + " WHERE " + where, parameters);
                }
                foreach (var row in rows.Where(r => r.RowState == DataRowState.Modified))
                {
                    var parameters = new DataParameters();
                    string set = string.Join(", ", columns.Select(c => c.ColumnName + " = " + Add(parameters, row[c])));
                    string where = Where(keys, row, parameters);
                    Execute(connectionString, "UPDATE " + table.TableName + " SET " + set + " WHERE " + where, parameters);
                }
                foreach (var row in rows.Where(r => r.RowState == DataRowState.Added))
                {
                    var parameters = new DataParameters();
                    var written = columns.Where(c => !c.AutoIncrement).ToList();
                    string sql = "INSERT INTO " + table.TableName + " (" + string.Join(", ", written.Select(c => c.ColumnName)) + ") VALUES (" +
                                 string.Join(", ", written.Select(c => Add(parameters, row[c]))) + ")";
                    Execute(connectionString, sql, parameters);
                    var identity = columns.FirstOrDefault(c => c.AutoIncrement);
                    if (identity != null)
                    {
                        var id = DataService.LoadTable(new DataCommand { ConnectionString = connectionString, CommandType = CommandType.Text, CommandText = "SELECT last_insert_rowid()" });
                        row[identity] = Convert(id.Rows[0][0], identity.DataType);
                    }
                }
                scope.Complete();
            }
            table.AcceptChanges();
        }

        /// <summary>A database value as the given column type (Guids from text or bytes, numbers and dates converted).</summary>
        public static object Convert(object value, Type type)
        {
            if (value == null || value == DBNull.Value) return DBNull.Value;
            if (type.IsInstanceOfType(value) || type == typeof(object)) return value;
            if (type == typeof(Guid)) return value is byte[] ? new Guid((byte[])value) : new Guid(value.ToString());
            if (type == typeof(DateTime) && value is string) return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(bool) && value is string) return bool.Parse((string)value);
            if (type == typeof(string) && value is Guid) return ((Guid)value).ToString("D");
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static string Where(IEnumerable<DataColumn> keys, DataRow row, DataParameters parameters)
        {
            return string.Join(" AND ", keys.Select(k =>
            {
                object original = row[k, DataRowVersion.Original];
                return original == DBNull.Value ? k.ColumnName + " IS NULL" : k.ColumnName + " = " + Add(parameters, original);
            }));
        }

        private static string Add(DataParameters parameters, object value)
        {
            string name = "@p" + parameters.Count.ToString(CultureInfo.InvariantCulture);
            parameters.Add(new DataParameter(name, value == DBNull.Value ? null : value, DataParameterType.NVarChar));
            return name;
        }

        private static void Execute(string connectionString, string sql, DataParameters parameters)
        {
            DataService.ExecuteNonExec(new DataCommand { ConnectionString = connectionString, CommandType = CommandType.Text, CommandText = sql, Parameters = parameters });
        }
    }
}
