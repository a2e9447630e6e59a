// Stand-in for the commerce vendor library (EPiServer.Business.Commerce.DynamicEntities): the community entity standing for a catalog entry.
using System;
using EPiServer.Common;
using EPiServer.Common.Rating;

namespace EPiServer.Business.Commerce.DynamicEntities
{
    public class ProductEntity : EntityBase, IRatableEntity
    {
        public int CatalogEntryId { get; set; }
    }

    public static class ProductEntityHandler
    {
        /// <summary>The entity of the catalog entry shown on the page with this guid, or null.</summary>
        public static ProductEntity GetProductEntity(Guid pageId, int catalogEntryId)
        {
            throw new NotImplementedException();
        }
    }
}
