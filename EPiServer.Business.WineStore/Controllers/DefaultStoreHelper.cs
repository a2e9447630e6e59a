using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Services;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Website.Helpers;

namespace EPiServer.Business.WineStore.Controllers
{
    /// <summary>
    /// Mediachase implementation of <see cref="IStoreHelper"/>
    /// </summary>
    /// <seealso cref="EPiServer.Business.WineStore.Services.IStoreHelper" />
    internal class DefaultStoreHelper : IStoreHelper
    {
        /// <summary>
        /// Gets the entry path.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns>path to the entry</returns>
        public string GetEntryPath(Entry entry)
        {
            // Each member forwards to the Commerce store helper, so behaviour, including on null
            // entries, is that helper's.
            return StoreHelper.GetEntryUrl(entry);
        }

        /// <summary>
        /// Gets the display name of the entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns>display name of the entry</returns>
        public string GetEntryDisplayName(Entry entry)
        {
            return StoreHelper.GetEntryDisplayName(entry);
        }

        /// <summary>
        /// Gets the sale price.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="quantity">The quantity.</param>
        /// <returns>sale price for the given quantity</returns>
        public Price GetSalePrice(Entry entry, decimal quantity)
        {
            return StoreHelper.GetSalePrice(entry, quantity);
        }

        /// <summary>
        /// Gets the discount price.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns>The discount price of the given <see cref="Entry"/></returns>
        public Price GetDiscountPrice(Entry entry)
        {
            return StoreHelper.GetDiscountPrice(entry);
        }

        /// <summary>
        /// Gets the thumbnail.
        /// </summary>
        /// <param name="entry">The <see cref="Entry"/>.</param>
        /// <returns>The thumbnail URL if found; if not found return an empty <see cref="string"/></returns>
        public string GetThumbnailImageLink(Entry entry)
        {
            // Unlike the other members, this uses a project extension method on the entry.
            return entry.GetThumbnailImageLink();
        }
    }
}
