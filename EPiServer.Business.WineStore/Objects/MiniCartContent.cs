/*
 * Mini cart summary: the item count and the subtotal, both as a number and as formatted text.
 */
namespace EPiServer.Business.WineStore.Objects
{
    public class MiniCartContent
    {
        public decimal ItemCount { get; set; }
        public string FormattedSubtotal{ get; set; }
        public decimal Subtotal { get; set; }
    }
}
