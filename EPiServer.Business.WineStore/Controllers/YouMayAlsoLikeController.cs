/*
 * Turns a catalog entry's cross-sell associations into display items for a related-products
 * section and decides whether that section is shown. GetAssociationItem builds one item per
 * association using the store helper, rating helper and friendly-link resolution inherited from
 * the base controller. The static IsTabVisible checks an entry's associations directly, using the
 * same association name.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.Services;
using Mediachase.Commerce.Assets;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Orders;
using EPiServer.Business.Commerce;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Website.Helpers;

namespace EPiServer.Business.WineStore.Controllers
{
    /// <summary>
    /// Handles request for You may also need section.
    /// </summary>
    public class YouMayAlsoLikeController : AssociationController
    {
        #region Constructors

        public YouMayAlsoLikeController()
            : base()
        {
        }

        /// <summary>
        /// Passes the entry lookup, store helper, language manager, rating helper and URL resolver
        /// straight to the base controller.
        /// </summary>
        public YouMayAlsoLikeController(Func<string, CatalogEntryResponseGroup, Entry> getCatalogEntry, IStoreHelper storeHelper, ILanguageManager languageManager, RatingHelper ratingHelper, Func<string, string> resolveUrlBySettings)
            : base(getCatalogEntry, storeHelper, languageManager, ratingHelper, resolveUrlBySettings)
        {
        }

        #endregion

        /// <summary>
        /// You may also need filter.
        /// </summary>
        public override string AssociationFilter
        {
            get
            {
                // This is the same association name that IsTabVisible matches, and there it is
                // compared case-sensitively.
                return "CrossSell";
            }
        }

        public override AssociationItem GetAssociationItem(EntryAssociation association)
        {
            // An association whose entry did not load yields an item with every property left at
            // its default.
            if (association.Entry == null)
            {
                return new YouMayAlsoLikeItem();
            }
            // ShortDescription comes from the entry's "Description" attribute; Convert.ToString
            // turns a missing value into an empty string before it is cut to
            // DescriptionLengthLimit.
            return new YouMayAlsoLikeItem
            {
                ProductCode = association.Entry.ID,
                EntryLink = GetFriendlyLink(StoreHelper.GetEntryPath(association.Entry)),
                DisplayName = StoreHelper.GetEntryDisplayName(association.Entry),
                ImageLink = StoreHelper.GetThumbnailImageLink(association.Entry),
                PercentageRating = RatingHelper.GetPercentageOfRating(association.Entry.ID, 0),
                RoundedRating = RatingHelper.GetRoundedRating(association.Entry.ID),
                ShortDescription = Convert.ToString(association.Entry.ItemAttributes["Description"], CultureInfo.CurrentCulture).StripPreviewText(DescriptionLengthLimit)
            };
        }

        /// <summary>
        /// Returns true only when the entry has an association named "CrossSell" with at least one
        /// associated entry that IsAvailable accepts; a null entry or a null association list gives
        /// false.
        /// </summary>
        public static bool IsTabVisible(Entry entry)
        {
            if (entry == null)
            {
                return false;
            }

            Association[] associations = entry.Associations;
            if (associations != null)
            {
                foreach (Association association in associations)
                {
                    if (association.EntryAssociations != null && association.Name == "CrossSell" && association.EntryAssociations.Association.Length > 0)
                    {
                        if (association.EntryAssociations.Association.Any(e => e.Entry.IsAvailable()))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
