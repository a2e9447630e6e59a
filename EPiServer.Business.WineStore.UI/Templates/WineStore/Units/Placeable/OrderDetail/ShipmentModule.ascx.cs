/*
 * Binds an order form's shipments to a repeater and works out each shipment's shipping cost for
 * the markup. The cost comes from loading the shipment's shipping method, creating the gateway
 * class named by its shipping option through reflection, and asking that gateway for a rate.
 * Nothing is bound if OrderForm has not been set before load.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using EPiServer.Business.WineStore.Controllers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Commerce.Orders.Managers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail
{
    /// <summary>
    ///  This user control is for displaying shipments on order detail page
    /// </summary>
    public class ShipmentModule : ControlBase
    {
        protected Repeater OrderShipments;

        public OrderForm OrderForm { get; set; }

        /// <summary>
        /// A new controller wrapping OrderForm is created on each read.
        /// </summary>
        protected OrderFormController OrderFormController
        {
            get
            {
                return new OrderFormController(OrderForm);
            }
        }

        protected decimal CalculateShippingCost(Shipment shipment)
        {
            // The shipment's method is read by its id, inactive or of another language too.
            ShippingMethodDto dto = ShippingManager.GetShippingMethod(shipment.ShippingMethodId, true);
            var currentShippingMethod =
                (from c in dto.ShippingMethod
                 where c.ShippingMethodId.Equals(shipment.ShippingMethodId)
                 select c).FirstOrDefault<ShippingMethodDto.ShippingMethodRow>();

            // Type.GetType needs an assembly-qualified name unless the type is in the calling
            // assembly or mscorlib. A name that cannot be resolved gives null, which leads to the
            // exception below.
            Type shippingOptionClassType = Type.GetType(currentShippingMethod.ShippingOptionRow.ClassName);
            if (shippingOptionClassType == null)
            {
                throw new TypeInitializationException(currentShippingMethod.ShippingOptionRow.ClassName, null);
            }
            string message = string.Empty;
            // The named class must have a public parameterless constructor and implement
            // IShippingGateway, or the creation or the cast fails.
            IShippingGateway shippingGateway = (IShippingGateway)Activator.CreateInstance(shippingOptionClassType);
            // The message filled in by the gateway is discarded; only the price of the returned
            // rate is used.
            return shippingGateway.GetRate(shipment.ShippingMethodId, shipment, ref message).Price;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (OrderForm != null)
            {
                OrderShipments.DataSource = OrderForm.Shipments;
                // Binding the whole control binds the repeater along with any binding expressions
                // in this control's markup.
                DataBind();
            }
        }
    }
}
