/*
 * Extends AssociationItem with a sale price kept as a formatted string.
 */
namespace EPiServer.Business.WineStore.Objects
{
    public class WouldLikeItem : AssociationItem
    {
        public string SalePrice { get; set; }
    }
}
