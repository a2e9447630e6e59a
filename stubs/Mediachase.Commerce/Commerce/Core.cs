// Stand-in for the commerce host library (Mediachase.Commerce.Core, .Core.Dto, .Core.Managers): application context, roles, settings and configuration.
using System;
using System.Data;
using Mediachase.Commerce.Core.Dto;
using Mediachase.Data;

namespace Mediachase.Commerce.Core
{
    public class AppContext
    {
        public static AppContext Current
        {
            get { throw new NotImplementedException(); }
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
        /// <summary>Name of the commerce application the back office manages.</summary>
        public static string ApplicationName
        {
            get { throw new NotImplementedException(); }
        }
    }

    public class ConnectionConfig
    {
        public string AppDatabase { get; set; }
    }

    public class CoreConfiguration
    {
        public static CoreConfiguration Instance
        {
            get { throw new NotImplementedException(); }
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
    public static class CommonSettingsManager
    {
        public static class SettingsNames
        {
            public const string DefaultCurrency = "DefaultCurrency";
            public const string DefaultCurrencyCode = "DefaultCurrencyCode";
        }

        public static string GetDefaultCurrency()
        {
            throw new NotImplementedException();
        }

        public static SettingsDto GetSettingsDto()
        {
            throw new NotImplementedException();
        }

        public static void SaveSettings(SettingsDto settings)
        {
            throw new NotImplementedException();
        }
    }
}
