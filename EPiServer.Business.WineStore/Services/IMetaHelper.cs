/*
 * Contract for loading a MetaClass by id from a MetaDataContext, with caching.
 */
using Mediachase.MetaDataPlus;
using Mediachase.MetaDataPlus.Configurator;

namespace EPiServer.Business.WineStore.Services
{
    public interface IMetaHelper
    {
        MetaClass LoadMetaClassCached(MetaDataContext context, int metaClassId);
    }
}
