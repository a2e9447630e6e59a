using System;

namespace EPiServer.Business.WineStore.Objects
{
    /// <summary>
    /// The delivery option class.
    /// </summary>
    [Serializable]
    public class DeliveryOption
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public Guid Id { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the cost.
        /// </summary>
        /// <value>The cost.</value>
        public string Cost { get; set; }
        /// <summary>
        /// Gets or sets the cost amount.
        /// </summary>
        /// <value>The cost amount.</value>
        public decimal CostAmount { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected { get; set; }
    }
}
