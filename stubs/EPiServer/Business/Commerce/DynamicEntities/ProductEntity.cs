// Stand-in for the commerce vendor library (EPiServer.Business.Commerce.DynamicEntities): the community entity standing for a catalog entry.
using System;
using System.Data;
using System.Globalization;
using EPiServer.Common;
using EPiServer.Common.Rating;

namespace EPiServer.Business.Commerce.DynamicEntities
{
    /// <summary>The community entity of a catalog entry: its ID is the CatalogEntryId, its UniqueID the guid of the entry's page.</summary>
    public class ProductEntity : EntityBase, IRatableEntity
    {
        public int CatalogEntryId { get; set; }
    }

    /// <summary>One product entity per catalog entry, kept in the CommunityProductEntity table and created on first use.</summary>
    public static class ProductEntityHandler
    {
        /// <summary>
        /// The entity of the catalog entry shown on the page with this guid; created on first use. Null for an entry
        /// id below 1, and for an entry without entity when no page guid is given.
        /// </summary>
        public static ProductEntity GetProductEntity(Guid pageId, int catalogEntryId)
        {
            if (catalogEntryId <= 0)
            {
                return null;
            }
            var stored = Find(catalogEntryId);
            if (stored != null)
            {
                if (stored.UniqueID == Guid.Empty && pageId != Guid.Empty)
                {
                    stored.UniqueID = pageId;
                    Store(stored);
                }
                return stored;
            }
            if (pageId == Guid.Empty)
            {
                return null;
            }
            var entity = new ProductEntity { ID = catalogEntryId, CatalogEntryId = catalogEntryId, UniqueID = pageId };
            Store(entity);
            return Find(catalogEntryId) ?? entity;
        }

        /// <summary>Writes the entity's row (its page guid), adding it when missing.</summary>
        internal static void Store(ProductEntity entity)
        {
            CommunityData.Execute(
                "INSERT INTO CommunityProductEntity (CatalogEntryId, PageGuid) VALUES (@CatalogEntryId, @PageGuid) " +
                "ON CONFLICT (CatalogEntryId) DO UPDATE SET PageGuid = CASE WHEN PageGuid = @Empty THEN excluded.PageGuid ELSE PageGuid END",
                CommunityData.Parameter("CatalogEntryId", entity.CatalogEntryId),
                CommunityData.Parameter("PageGuid", entity.UniqueID),
                CommunityData.Parameter("Empty", Guid.Empty));
        }

        private static ProductEntity Find(int catalogEntryId)
        {
            var table = CommunityData.Table(
                "SELECT CatalogEntryId, PageGuid FROM CommunityProductEntity WHERE CatalogEntryId = @CatalogEntryId",
                CommunityData.Parameter("CatalogEntryId", catalogEntryId));
            if (table.Rows.Count == 0)
            {
                return null;
            }
            var pageGuid = table.Rows[0]["PageGuid"];
            return new ProductEntity
            {
                ID = catalogEntryId,
                CatalogEntryId = catalogEntryId,
                UniqueID = pageGuid is Guid ? (Guid)pageGuid : new Guid(Convert.ToString(pageGuid, CultureInfo.InvariantCulture))
            };
        }
    }
}
