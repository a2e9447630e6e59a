using Mediachase.Commerce.Catalog.Objects;

namespace EPiServer.Business.WineStore.Services
{
    /// <summary>
    /// Define common methods about store.
    /// </summary>
    public interface IStoreHelper
    {
        /// <summary>
        /// Gets the entry path.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns>Return string url path</returns>
        string GetEntryPath(Entry entry);

        /// <summary>
        /// Gets the entry display name.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns>Return string display name</returns>
        string GetEntryDisplayName(Entry entry);

        /// <summary>
        /// Gets the discount price.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns>Return Price</returns>
        Price GetDiscountPrice(Entry entry);

        /// <summary>
        /// Gets the sale price.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="quantity">The quantity.</param>
        /// <returns>Return Price</returns>
        Price GetSalePrice(Entry entry, decimal quantity);

        /// <summary>
        /// Gets the thumbnail image link.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns>Return thumbnail image link</returns>
        string GetThumbnailImageLink(Entry entry);
    }
}
