/*
 * Splits a cart or a placed purchase order into one shipment per shipping package. Both paths
 * first merge each order form's shipments through OrderFormController. The cart path then splits
 * each form there and runs the CartPrepare workflow. The purchase order path saves the cart, then
 * in edit mode fills the existing first shipment from the first package and a new shipment for
 * each further package, moving line item quantities out of the first shipment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce.Manager.Apps_Code.Order;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Managers;
using Mediachase.Commerce.Security;

namespace EPiServer.Business.WineStore.Controllers
{
    /// <summary>
    /// Deals with multiple shipping
    /// </summary>
    public class MultipleShippingController
    {
        private readonly Cart _cart;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleShippingController"/> class.
        /// </summary>
        /// <param name="cart">The cart.</param>
        public MultipleShippingController(Cart cart)
        {
            _cart = cart;
        }

        #region Public Methods

        /// <summary>
        /// Splits the cart based on the supplied <see cref="ShippingPackage"/>'s.
        /// </summary>
        /// <param name="shippingPackages">The shipping packages.</param>
        public virtual void SplitCart(ICollection<ShippingPackage> shippingPackages)
        {
            MergeShipment();

            foreach (OrderForm orderForm in _cart.OrderForms)
            {
                new OrderFormController(orderForm).SplitShipment(shippingPackages);
            }

            OrderGroupWorkflowManager.RunWorkflow(_cart, "CartPrepare");
        }

        public PurchaseOrder PlacePurchaseOrder(ICollection<ShippingPackage> shippingPackages)
        {
            // Merging before the save gives the purchase order the first shipment that
            // SplitPurchaseOrder reads as Shipments[0].
            MergeShipment();
            
            var purchaseOrder = _cart.SaveAsPurchaseOrder();

            SplitPurchaseOrder(purchaseOrder, shippingPackages);

            return purchaseOrder;
        }

        public virtual void SplitPurchaseOrder(PurchaseOrder purchaseOrder, ICollection<ShippingPackage> shippingPackages)
        {
            if (purchaseOrder == null)
                throw new ArgumentNullException("purchaseOrder");

            // With no packages the order stays as saved and never enters edit mode.
            if (shippingPackages == null || shippingPackages.Count == 0)
                return;

            OrderHelper.SwitchPurchaseOrderToEditMode(purchaseOrder, SecurityContext.Current.CurrentUserId);
            
            var packages = shippingPackages.ToList();
            foreach (OrderForm orderForm in purchaseOrder.OrderForms)
            {
                // Package 0 reuses the first shipment and each later package adds one, so three
                // packages give three shipments per order form.
                UpdateShipment(orderForm, orderForm.Shipments[0], packages[0]);

                for (var index = 1; index < packages.Count; index++)
                {
                    UpdateShipment(orderForm, orderForm.Shipments.AddNew(), packages[index]);
                }
            }

            // The order is recalculated and saved before it leaves edit mode.
            OrderStatusManager.RecalculatePurchaseOrder(purchaseOrder);
            purchaseOrder.AcceptChanges();
            OrderHelper.ExitPurchaseOrderFromEditMode(purchaseOrder.Id);
        }

        public void MergeShipment()
        {
            foreach (OrderForm orderForm in _cart.OrderForms)
            {
                new OrderFormController(orderForm).MergeShipments();
            }
        }

        #endregion

        private static void UpdateShipment(OrderForm orderForm, Shipment shipment, ShippingPackage shippingPackage)
        {
            shipment.CreatorId = SecurityContext.Current.CurrentUserId.ToString();
            shipment.Created = DateTime.UtcNow;
            shipment.ShippingMethodId = shippingPackage.ShippingMethodId;

            // The display name comes from the first row returned for the method id.
            shipment.ShippingMethodName = ShippingManager.GetShippingMethod(shippingPackage.ShippingMethodId).ShippingMethod[0].DisplayName;
            shipment.ShippingAddressId = shippingPackage.AddressId.GetShippingAddressName();

            foreach (var shippingItem in shippingPackage.ShippingItems)
            {
                var productLineItem = orderForm.LineItems.FindItemByCatalogEntryId(shippingItem.ProductId);

                // A product with no line item in this order form is skipped, so a package may list
                // products from other forms.
                if (productLineItem == null)
                {
                    continue;
                }

                // Each moved line item overwrites the warehouse code, so the last one found wins.
                shipment.WarehouseCode = productLineItem.WarehouseCode;

                // Moves the package's quantity of this line item from the first shipment into this
                // shipment.
                PurchaseOrderManager.MoveLineItemToShipment(orderForm.Parent as PurchaseOrder, productLineItem.Id,
                                                            orderForm.Shipments[0], shipment, shippingItem.Quantity);
            }
        }
    }
}
