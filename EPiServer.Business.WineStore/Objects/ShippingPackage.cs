/*
 * Groups delivery lines into shipping packages, one for each distinct pair of address and shipping
 * method, each holding the product id and quantity of every delivery that shares that pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EPiServer.Business.WineStore.Objects
{
    public class ShippingPackage
    {
        public Guid AddressId { get; set; }
        public Guid ShippingMethodId { get; set; }
        public IEnumerable<ShippingItem> ShippingItems { get; set; }

        public virtual ICollection<ShippingPackage> GetShippingPackages(
            ICollection<DeliveryInfo> deliveries)
        {
            var shippingPackages = new List<ShippingPackage>();
            // Package order follows the first appearance of each pair. For example, deliveries (A,
            // M1, p1, 2), (A, M1, p2, 1) and (B, M1, p1, 3) give two packages: (A, M1) holding
            // p1×2 and p2×1, and (B, M1) holding p1×3.
            var allDeliveryAndShippingMethodIds = deliveries.GroupBy(d => new { d.AddressId, d.ShippingMethodId })
                .Select(g => new { g.Key.AddressId, g.Key.ShippingMethodId });
            foreach (var deliveryAndShippingMethodId in allDeliveryAndShippingMethodIds)
            {
                var addressId = deliveryAndShippingMethodId.AddressId;
                var shippingMethodId = deliveryAndShippingMethodId.ShippingMethodId;

                var shippingPackage = new ShippingPackage
                    {
                        AddressId = addressId,
                        ShippingMethodId = shippingMethodId
                    };

                // Where and Select are deferred, so ShippingItems re-reads `deliveries` every time
                // it is enumerated. Later changes to that collection show up in the package.
                shippingPackage.ShippingItems = deliveries.Where(
                    d => d.AddressId == addressId && d.ShippingMethodId == shippingMethodId).Select(d =>
                                                  new ShippingItem
                                                     {
                                                         ProductId = d.ProductId,
                                                         Quantity = d.Quantity
                                                     });
                shippingPackages.Add(shippingPackage);
            }
            return shippingPackages;
        }
    }
}
