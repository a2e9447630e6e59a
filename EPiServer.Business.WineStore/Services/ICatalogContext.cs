/*
 * Contract that pairs catalog entry lookup by code with a settable MetaDataContext.
 */
namespace EPiServer.Business.WineStore.Services
{
    using Mediachase.Commerce.Catalog.Objects;
    using EPiServer.Business.WineStore.Controllers;
    using Mediachase.MetaDataPlus;

    public interface ICatalogContext
    {
        Entry GetCatalogEntry(string code);

        MetaDataContext MetadataContext { get; set; }
    }
}
