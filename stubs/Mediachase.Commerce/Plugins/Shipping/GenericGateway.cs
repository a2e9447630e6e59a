// Stand-in for the commerce host library (Mediachase.Commerce.Plugins.Shipping.Generic): the generic shipping provider.
using System;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Managers;

namespace Mediachase.Commerce.Plugins.Shipping.Generic
{
    /// <summary>Shipping provider "Generic": the rate of a method is its base price, in its currency.</summary>
    public class GenericGateway : IShippingGateway
    {
        /// <summary>The method's rate; null (with a message) when there is no such method.</summary>
        public ShippingRate GetRate(Guid methodId, Shipment shipment, ref string message)
        {
            var dto = ShippingManager.GetShippingMethod(methodId, true);
            if (dto.ShippingMethod.Count == 0)
            {
                message = "The shipping method " + methodId + " was not found.";
                return null;
            }
            var method = dto.ShippingMethod[0];
            return new ShippingRate { Id = methodId, Name = method.DisplayName, Price = method.BasePrice, CurrencyCode = method.Currency };
        }
    }
}
