/*
 * Holds one product line inside a shipping package: the product id and its decimal quantity.
 */
namespace EPiServer.Business.WineStore.Objects
{
    public class ShippingItem
    {
        public string ProductId { get; set; }
        public decimal Quantity { get; set; }
    }
}
