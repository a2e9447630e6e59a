// Stand-in for the commerce vendor library (EPiServer.Business.Commerce): the vendor's persisted site settings.
using System;

namespace EPiServer.Business.Commerce
{
    public class CommerceSettings
    {
        /// <summary>Set once the sample data has been imported.</summary>
        public bool IsSampleDataConfigured { get; set; }

        /// <summary>Address of the commerce manager application; empty when none.</summary>
        public string CommerceManagerLink { get; set; }
    }

    public class SettingFactory
    {
        private static readonly SettingFactory _instance = new SettingFactory();

        protected SettingFactory()
        {
        }

        public static SettingFactory Instance
        {
            get { return _instance; }
        }

        /// <summary>The stored settings.</summary>
        public virtual CommerceSettings Setting
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>Persists Setting.</summary>
        public virtual void Save()
        {
            throw new NotImplementedException();
        }
    }
}
