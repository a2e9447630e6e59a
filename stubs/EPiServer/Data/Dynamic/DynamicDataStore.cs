// Stand-in for the CMS host library (EPiServer.Data.Dynamic): the object store the store's settings are saved in.
using System;
using System.Collections.Generic;

namespace EPiServer.Data.Dynamic
{
    /// <summary>Objects of one type stored by the host.</summary>
    public class DynamicDataStore : IDisposable
    {
        public IEnumerable<T> LoadAll<T>()
        {
            throw new NotImplementedException();
        }

        /// <summary>Inserts or updates the object; returns its identity.</summary>
        public object Save(object value)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }

    public class DynamicDataStoreFactory
    {
        private static readonly DynamicDataStoreFactory _instance = new DynamicDataStoreFactory();

        public static DynamicDataStoreFactory Instance
        {
            get { return _instance; }
        }

        /// <summary>The store for the type, or null when none exists yet.</summary>
        public DynamicDataStore GetStore(Type type)
        {
            throw new NotImplementedException();
        }

        public DynamicDataStore CreateStore(Type type)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>Definition (shape and version) of a store.</summary>
    public class StoreDefinition
    {
        public int Version { get; private set; }

        /// <summary>The definition of the named store, or null.</summary>
        public static StoreDefinition Get(string storeName)
        {
            throw new NotImplementedException();
        }

        /// <summary>Updates the definition to the current shape of the type.</summary>
        public void Remap(Type type)
        {
            throw new NotImplementedException();
        }

        public void CommitChanges()
        {
            throw new NotImplementedException();
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class EPiServerDataStoreAttribute : Attribute
    {
        /// <summary>Remap the store automatically when the type's shape changes.</summary>
        public bool AutomaticallyRemapStore { get; set; }
    }
}
