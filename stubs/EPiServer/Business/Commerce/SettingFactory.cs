// Stand-in for the commerce vendor library (EPiServer.Business.Commerce): the vendor's persisted site settings.
using System;
using System.Data;
using Mediachase.Commerce.Core;
using Mediachase.Data.Provider;

namespace EPiServer.Business.Commerce
{
    public class CommerceSettings
    {
        /// <summary>Set once the sample data has been imported.</summary>
        public bool IsSampleDataConfigured { get; set; }

        /// <summary>Address of the commerce manager application; empty when none.</summary>
        public string CommerceManagerLink { get; set; }
    }

    /// <summary>The settings, kept as name/value rows in the CommerceSettings table of the commerce database.</summary>
    public class SettingFactory
    {
        private static readonly SettingFactory _instance = new SettingFactory();
        private readonly object _lock = new object();
        private CommerceSettings _setting;

        protected SettingFactory()
        {
        }

        public static SettingFactory Instance
        {
            get { return _instance; }
        }

        /// <summary>The stored settings (read once; changes are kept by Save).</summary>
        public virtual CommerceSettings Setting
        {
            get
            {
                lock (_lock)
                {
                    if (_setting == null)
                    {
                        var table = DataService.LoadTable(Command("SELECT Name, Value FROM CommerceSettings"));
                        var setting = new CommerceSettings();
                        foreach (DataRow row in table.Rows)
                        {
                            string value = row["Value"] as string;
                            switch ((string)row["Name"])
                            {
                                case "IsSampleDataConfigured":
                                    setting.IsSampleDataConfigured = string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase);
                                    break;
                                case "CommerceManagerLink":
                                    setting.CommerceManagerLink = value;
                                    break;
                            }
                        }
                        _setting = setting;
                    }
                    return _setting;
                }
            }
        }

        /// <summary>Persists Setting.</summary>
        public virtual void Save()
        {
            var setting = Setting;
            using (var scope = new TransactionScope())
            {
                Store("IsSampleDataConfigured", setting.IsSampleDataConfigured.ToString());
                Store("CommerceManagerLink", setting.CommerceManagerLink);
                scope.Complete();
            }
        }

        private static void Store(string name, string value)
        {
            var command = Command("INSERT OR REPLACE INTO CommerceSettings (Name, Value) VALUES (@Name, @Value)");
            command.Parameters.Add(new DataParameter("Name", name, DataParameterType.NVarChar, 100));
            command.Parameters.Add(new DataParameter("Value", value, DataParameterType.NVarChar, 1024));
            DataService.ExecuteNonExec(command);
        }

        private static DataCommand Command(string sql)
        {
            return new DataCommand
            {
                ConnectionString = CoreConfiguration.Instance.Connection.AppDatabase,
                CommandType = CommandType.Text,
                CommandText = sql,
                Parameters = new DataParameters()
            };
        }
    }
}
