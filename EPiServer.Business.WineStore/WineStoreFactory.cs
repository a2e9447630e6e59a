using System;
using System.ComponentModel;
using System.Linq;
using EPiServer.Data.Dynamic;

namespace EPiServer.Business.WineStore
{
    ///<summary>
    /// WineStore page factory.
    ///</summary>
    public class WineStoreFactory
    {
        /// <summary>
        /// Event with static scope to get notification on change
        /// </summary>
        private static readonly EventHandlerList _eventList = new EventHandlerList();

        private const string EventChanged = "Changed";

        private static WineStoreFactory _instance;
        private static readonly object _syncRoot = new object();

        private WineStoreSettings _setting;
        ///<summary>
        /// Property for WineStore settings (TT#12201)
        ///</summary>
        public WineStoreSettings Setting
        {
            get { return _setting; }
        }

        /// <summary>
        /// Add handler to input event
        /// </summary>
        public static event EventHandler Changed
        {
            add { _eventList.AddHandler(EventChanged, value); }
            remove { _eventList.RemoveHandler(EventChanged, value); }
        }

        /// <summary>
        /// On input event change
        /// </summary>
        protected virtual void OnChanged(EventArgs e)
        {
            // The entry is null when no handler has been added.
            var changed = _eventList[EventChanged] as EventHandler;
            if (changed != null)
                changed(this, e);
        }

        /// <summary>
        /// Gets the single instance of the WineStore factory
        /// </summary>
        public static WineStoreFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one waited. This keeps Initialize to a single
                        // run.
                        if (_instance == null)
                        {
                            _instance = new WineStoreFactory();
                        }
                    }
                }
                return _instance;
            }
        }

        private WineStoreFactory()
        {
            Initialize();
        }

        private static DynamicDataStore GetStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(WineStoreSettings)) ?? DynamicDataStoreFactory.Instance.CreateStore(typeof(WineStoreSettings));
        }

        private void Initialize()
        {
            // The definition must be remapped before loading, so that records saved in an older
            // format load into the current WineStoreSettings shape.
            UpdateToLatestVersion();
            var store = GetStore();
            // Only the first stored record is used. When the store is empty, defaults are kept in
            // memory and written only when Save is called.
            _setting = store.LoadAll<WineStoreSettings>().FirstOrDefault() ?? new WineStoreSettings();
            store.Dispose();
        }

        /// <summary>
        /// Upgrade the settings in the dynamic data store to a new version
        /// </summary>
        private static void UpdateToLatestVersion()
        {
            var defn = StoreDefinition.Get(typeof(WineStoreSettings).FullName);

            // A null definition means no store exists yet, so there is nothing to upgrade.
            if (defn != null && defn.Version < 2)
            {
                defn.Remap(typeof(WineStoreSettings));
                defn.CommitChanges();
            }
        }

        ///<summary>
        /// Save the setting instance to database (TT#12201)
        ///</summary>
        public void Save()
        {
            var store = GetStore();
            store.Save(_setting);
            // Handlers run after the save but before the store is disposed.
            OnChanged(EventArgs.Empty);
            store.Dispose();
        }
    }
}
