// Stand-in for the commerce host library (Mediachase.Commerce.Core, .Core.Dto, .Core.Managers): application context, roles, settings and configuration.
using System;
using System.Configuration;
using System.Data;
using Mediachase.Commerce.Core.Dto;
using Mediachase.Data;
using Mediachase.Data.Provider;

namespace Mediachase.Commerce.Core
{
    /// <summary>The commerce application this site runs as: the Application row named by CommerceManagerSettings.ApplicationName.</summary>
    public class AppContext
    {
        private static AppContext _current;

        public static AppContext Current
        {
            get
            {
                if (_current == null)
                {
                    string name = CommerceManagerSettings.ApplicationName;
                    var table = DataService.LoadTable(new DataCommand
                    {
                        ConnectionString = CoreConfiguration.Instance.Connection.AppDatabase,
                        CommandType = CommandType.StoredProcedure,
                        CommandText = "[ecf_ApplicationByName]",
                        Parameters = new DataParameters { new DataParameter("Name", name, DataParameterType.NVarChar, 200) }
                    });
                    if (table.Rows.Count == 0)
                    {
                        throw new InvalidOperationException("No commerce application named '" + name + "'.");
                    }
                    _current = new AppContext { ApplicationId = (Guid)table.Rows[0]["ApplicationId"] };
                }
                return _current;
            }
        }

        public Guid ApplicationId { get; set; }
    }

    public static class AppRoles
    {
        public const string EveryoneRole = "Everyone";
        public const string RegisteredRole = "Registered";
    }

    public static class CommerceManagerSettings
    {
        /// <summary>Name of the commerce application the back office manages (appSetting "CommerceManagerApplicationName").</summary>
        public static string ApplicationName
        {
            get { return ConfigurationManager.AppSettings["CommerceManagerApplicationName"]; }
        }
    }

    public class ConnectionConfig
    {
        public string AppDatabase { get; set; }
    }

    public class CoreConfiguration
    {
        private static CoreConfiguration _instance;

        /// <summary>The commerce configuration; AppDatabase is the connection string "EcfSqlConnection".</summary>
        public static CoreConfiguration Instance
        {
            get
            {
                if (_instance == null)
                {
                    var settings = ConfigurationManager.ConnectionStrings["EcfSqlConnection"];
                    _instance = new CoreConfiguration { Connection = new ConnectionConfig { AppDatabase = settings == null ? null : settings.ConnectionString } };
                }
                return _instance;
            }
        }

        public ConnectionConfig Connection { get; set; }
    }
}

namespace Mediachase.Commerce.Core.Dto
{
    public class SettingsDto : DataSet
    {
        public SettingsDto()
        {
            DataSetName = "SettingsDto";
            CommonSettings = new CommonSettingsDataTable();
            Tables.Add(CommonSettings);
        }

        public CommonSettingsDataTable CommonSettings { get; }

        public class CommonSettingsDataTable : TypedDataTable<CommonSettingsRow>
        {
            public CommonSettingsDataTable() : base("CommonSettings")
            {
                var id = AddColumn("SettingId", typeof(int), false);
                id.AutoIncrement = true;
                id.AutoIncrementSeed = 1;
                PrimaryKey = new[] { id };
                AddColumn("Name", typeof(string), false);
                AddColumn("Value", typeof(string));
            }
        }

        public class CommonSettingsRow : TypedDataRow
        {
            internal CommonSettingsRow(DataRowBuilder builder) : base(builder) { }

            public int SettingId { get => Get<int>("SettingId"); set => Set("SettingId", value); }
            public string Name { get => Get<string>("Name"); set => Set("Name", value); }
            public string Value { get => Get<string>("Value"); set => Set("Value", value); }
        }
    }
}

namespace Mediachase.Commerce.Core.Managers
{
    /// <summary>The common settings, kept in the CommonSettings table of the commerce database.</summary>
    public static class CommonSettingsManager
    {
        /// <summary>Setting names. The default currency is one setting, so both currency names are the same.</summary>
        public static class SettingsNames
        {
            public const string DefaultCurrency = "DefaultCurrency";
            public const string DefaultCurrencyCode = "DefaultCurrency";
        }

        /// <summary>The value of the DefaultCurrency setting, or null when there is none.</summary>
        public static string GetDefaultCurrency()
        {
            var rows = GetSettingsDto().CommonSettings.Select("Name = '" + SettingsNames.DefaultCurrency + "'");
            return rows.Length == 0 ? null : ((SettingsDto.CommonSettingsRow)rows[0]).Value;
        }

        public static SettingsDto GetSettingsDto()
        {
            var dto = new SettingsDto();
            TableStore.Fill(dto.CommonSettings, CoreConfiguration.Instance.Connection.AppDatabase, "SELECT SettingId, Name, Value FROM CommonSettings ORDER BY SettingId");
            return dto;
        }

        /// <summary>Stores the added, changed and deleted settings.</summary>
        public static void SaveSettings(SettingsDto settings)
        {
            TableStore.Save(settings.CommonSettings, CoreConfiguration.Instance.Connection.AppDatabase);
        }
    }
}
