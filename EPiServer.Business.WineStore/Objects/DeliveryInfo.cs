/*
 * Serializable record of one delivery choice: which product, in what quantity, goes to which
 * address by which shipping method.
 */
using System;

namespace EPiServer.Business.WineStore.Objects
{
    /// <summary>
    /// The delivery info class.
    /// </summary>
    [Serializable]
    public class DeliveryInfo
    {
        public string ProductId { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// The Id of address which product belongs to.
        /// </summary>
        public Guid AddressId { get; set; }
        /// <summary>
        /// The id of selected shippingmothod.
        /// </summary>
        public Guid ShippingMethodId { get; set; }
    }
}
