/*
 * Supplies accessory associations for a personalization module, returning Accessories as its
 * association filter. Each associated entry becomes a WouldLikeItem with a link, a name, a
 * thumbnail, the sale price for one unit and a short description.
 */
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce.Catalog.Objects;

namespace EPiServer.Business.WineStore.Controllers
{
    public class PersonalizationModuleController : AssociationController
    {
        public override string AssociationFilter
        {
            get { return "Accessories"; }
        }

        public override AssociationItem GetAssociationItem(EntryAssociation association)
        {
            // An association without an entry yields an empty AssociationItem rather than a
            // WouldLikeItem.
            if (association.Entry == null) 
                return new AssociationItem();
            return new WouldLikeItem
                                  {
                                      ProductCode = association.Entry.ID,
                                      EntryLink = GetFriendlyLink(StoreHelper.GetEntryPath(association.Entry)),
                                      DisplayName = StoreHelper.GetEntryDisplayName(association.Entry),
                                      ImageLink = StoreHelper.GetThumbnailImageLink(association.Entry),
                                      SalePrice = StoreHelper.GetSalePrice(association.Entry, 1).FormattedPrice,
                                      ShortDescription = System.Convert.ToString(association.Entry.ItemAttributes["Description"], System.Globalization.CultureInfo.CurrentCulture)
                                          .StripPreviewText(DescriptionLengthLimit)
                                          .StripHtmlTagsButSkipBRTag()
                                  };
        }

    }
}
