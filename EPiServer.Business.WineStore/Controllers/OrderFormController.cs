/*
 * Wraps one order form to work out its totals and to change how its line items are spread across
 * shipments. Shipments refer to line items by their position in the form's LineItems collection,
 * stored as invariant-culture strings. Every move, removal and merge therefore works on those
 * indexes, and must renumber them when an item is deleted. SplitShipment builds shipments from
 * shipping packages by moving quantities out of the first shipment. MergeShipments collapses
 * everything back into one shipment, and both end with AcceptChanges. The tax and subtotal methods
 * read a shipment's line items and quantities, and the tax method also finds the shipping address
 * by name.
 */
using System.Globalization;
using System.Threading;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Dto;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Managers;
using Mediachase.Commerce.Security;
using Mediachase.MetaDataPlus;
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Business.WineStore.Extensions;

namespace EPiServer.Business.WineStore.Controllers
{
    public class OrderFormController
    {
        /// <summary>
        /// The wrapped form; only OrderFormTotalDiscount checks it for null, and every other member
        /// expects it to be set.
        /// </summary>
        readonly OrderForm _orderForm;

        /// <summary>
        /// Initializes a new instance for the specified form.
        /// </summary>
        /// <param name="form">The form.</param>
        public OrderFormController(OrderForm form)
        {
            _orderForm = form;
        }
        
        public OrderAddress GetShippingAddress(Shipment shipment)
        {
            if (shipment == null)
                return null;

            // Addresses live on the parent order group and are matched by Name against the
            // shipment's ShippingAddressId, which UpdateShipment fills from the package's address
            // id; the first match wins and no match gives null.
            foreach (OrderAddress address in _orderForm.Parent.OrderAddresses)
                if (address.Name.Equals(shipment.ShippingAddressId))
                    return address;

            return null;
        }

        public decimal OrderFormTotalDiscount
        {
            get
            {
                decimal discount = 0;
                // A null form yields zero rather than an exception.
                if (_orderForm == null) return discount;
                foreach (LineItem lineItem in _orderForm.LineItems)
                    discount += lineItem.LineItemDiscountAmount + lineItem.OrderLevelDiscountAmount;
                return discount;
            }
        }

        /// <summary>
        /// Sums sales tax for the shipment's line items at the shipping address, each on its share of
        /// the line's ExtendedPrice for the quantity in this shipment. Example: ExtendedPrice 50 for 2,
        /// 1 of them in this shipment, with a 25% sales tax adds 6.25.
        /// </summary>
        public decimal CalculateTaxes(Shipment shipment)
        {
            var lineItems = Shipment.GetShipmentLineItems(shipment);
            decimal taxTotal = 0;
            foreach (LineItem item in lineItems)
            {
                // The address is resolved for each item; a missing address, or a catalog entry
                // with no rows, ends the method early and returns whatever tax has been summed so
                // far.
                var shippingAddress = GetShippingAddress(shipment);
                if (shippingAddress == null)
                    return taxTotal;
                //Retrieve tax rate
                CatalogEntryDto entryDto = CatalogContext.Current.GetCatalogEntryDto(item.CatalogEntryId, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Variations));
                if (entryDto.CatalogEntry.Count <= 0)
                    return taxTotal;

                // Only the first variation row supplies the tax category; entries without
                // variations add no tax.
                CatalogEntryDto.VariationRow[] variations = entryDto.CatalogEntry[0].GetVariationRows();
                if (variations.Length > 0)
                {
                    string taxCategory = CatalogTaxManager.GetTaxCategoryNameById(variations[0].TaxCategoryId);
                    // Taxes are looked up by category, current thread culture and the address's
                    // country, state, postal code, region and city; of the results, only those
                    // typed SalesTax are summed.
                    TaxValue[] taxes = OrderContext.Current.GetTaxes(Guid.Empty,
                                                                     taxCategory,
                                                                     Thread.CurrentThread.CurrentCulture.Name,
                                                                     shippingAddress.CountryCode,
                                                                     shippingAddress.State,
                                                                     shippingAddress.PostalCode,
                                                                     shippingAddress.RegionCode,
                                                                     string.Empty,
                                                                     shippingAddress.City);

                    foreach (TaxValue tax in taxes)
                    {
                        if (tax.TaxType == TaxType.SalesTax)
                            taxTotal += item.ExtendedPrice * Shipment.GetLineItemQuantity(shipment, item.Id) / item.Quantity * ((decimal)tax.Percentage / 100);
                    }
                }
            }
            return taxTotal;
        }

        public virtual decimal GetShipmentSubtotal(Shipment shipment)
        {
            decimal subtotal = 0;

            // A null shipment gives a subtotal of zero.
            if (shipment == null)
                return subtotal;

            List<LineItem> lineItems = Shipment.GetShipmentLineItems(shipment);
            foreach (LineItem item in lineItems)
            {
                decimal itemQuantity = Shipment.GetLineItemQuantity(shipment, item.Id);
                // Uses ListPrice times the quantity held in this shipment rather than
                // ExtendedPrice, e.g. ListPrice 12 with 3 units here adds 36.
                subtotal += item.ListPrice*itemQuantity;
            }
            return subtotal;
        }

        #region ShippingMethods

        /// <summary>
        /// Stamps the shipment with the current user, the UTC creation time, the package's shipping
        /// method and the address name, then moves each package item's quantity into it out of
        /// Shipments[0]. Items whose product has no line item are skipped, and with several items
        /// the warehouse code of the last matched line item is kept.
        /// </summary>
        private void UpdateShipment(Shipment shipment, ShippingPackage shippingPackage)
        {
            // Set the properties
            shipment.CreatorId = SecurityContext.Current.CurrentUserId.ToString();
            shipment.Created = DateTime.UtcNow;
            shipment.ShippingMethodId = shippingPackage.ShippingMethodId;
            // Takes the display name from the first row returned for the method id, so that method
            // must exist.
            shipment.ShippingMethodName = ShippingManager.GetShippingMethod(shippingPackage.ShippingMethodId).ShippingMethod[0].DisplayName;
            shipment.ShippingAddressId = shippingPackage.AddressId.GetShippingAddressName();
            
            foreach (ShippingItem shippingItem in shippingPackage.ShippingItems)
            {
                LineItem lineItem = _orderForm.LineItems.FindItemByCatalogEntryId(shippingItem.ProductId);
                if (lineItem != null)
                {
                    shipment.WarehouseCode = lineItem.WarehouseCode;
                    MoveLineItemToShipment(lineItem.Id, _orderForm.Shipments[0], shipment, shippingItem.Quantity);
                }
            }
        }

        /// <summary>
        /// Adds the quantity to the destination first, then removes it from the source; the removal
        /// lowers the line's Quantity while some shipment still holds the item, and the increment
        /// afterwards restores it. E.g. with Quantity 5, moving 2 makes it 3 after the removal and
        /// 5 again after the increment, and OldQuantity is then set to that value.
        /// </summary>
        private void MoveLineItemToShipment(int lineItemId, Shipment source, Shipment destination, decimal quantity)
        {
            var lineItem = _orderForm.LineItems.FindItem(lineItemId);
            if (lineItem != null)
            {
                AddLineItemToShipment(lineItemId, destination, quantity);
                RemoveLineItemFromShipment(lineItemId, source, quantity);
                lineItem.Quantity += quantity;
                lineItem.OldQuantity = lineItem.Quantity;
            }
        }

        private void RemoveLineItemFromShipment(int lineItemId, Shipment shipment, decimal quantity)
        {
            // Snapshot of the shipments, taken before any change, for the match check below.
            var shipments = _orderForm.Shipments.ToArray();
            
            //Validate lineItem
            var lineItemToRemove = _orderForm.LineItems.FindItem(lineItemId);
            if (lineItemToRemove != null)
            {
                // Get index
                int lineItemIndex = _orderForm.LineItems.IndexOf(lineItemToRemove);

                // Shipments store line item indexes as invariant-culture strings, so the index is
                // formatted the same way before the lookup.
                if (shipment.LineItemIndexes.Contains(lineItemIndex.ToString(CultureInfo.InvariantCulture)))
                {
                    shipment.RemoveLineItemIndex(lineItemIndex, quantity);
                }
                
                //Check if there are no other shipments that contain this line item
                Func<Shipment, bool> lineItemMatch = x => Shipment.GetShipmentLineItems(x).FirstOrDefault(y => y.LineItemId == lineItemToRemove.LineItemId) != null;
                // If the given shipment or any shipment still lists the item, only its quantity is
                // reduced; otherwise the item is deleted from the order and the indexes are
                // renumbered.
                if (lineItemMatch(shipment) || shipments.Any(lineItemMatch))
                {
                    lineItemToRemove.Quantity -= quantity;
                    return;
                }
                //If no other shipment contains this line item then it might be a better idea to remove it from the order.
                RemoveLineItemFromOrder(lineItemToRemove.LineItemId);
            }
        }

        // Removes line item from order.
        private void RemoveLineItemFromOrder(int lineItemId)
        {
            LineItem lineItem = _orderForm.LineItems.FindItem(lineItemId);
            if (lineItem == null)
                return;
 
            int lineItemIndex = _orderForm.LineItems.IndexOf(lineItem);
 
            // Build a list of indexes that should be adjusted after this item is removed.
            var indexesToAdjust = new List<int>();
            // Every item after the removed one moves down one position once it is deleted, so
            // their indexes are collected first. E.g. removing index 1 of four items collects 2
            // and 3, which become 1 and 2 in each shipment.
            for (int index = lineItemIndex + 1; index < _orderForm.LineItems.Count; index++)
            {
                indexesToAdjust.Add(index);
            }

            // Now adjust indexes
            foreach (Shipment shipment in _orderForm.Shipments)
            {
                // Remove from shipment
                if (shipment.LineItemIndexes.Contains(lineItemIndex.ToString(CultureInfo.InvariantCulture)))
                {
                    RemoveLineItemFromShipment(lineItem.LineItemId, shipment, -1);
                }
 
                // Indexes are shifted in ascending order, so a newly written index - 1 is always
                // below the next one checked and is never shifted twice.
                foreach (int index in indexesToAdjust)
                {
                    if (shipment.LineItemIndexes.Contains(index.ToString(CultureInfo.InvariantCulture)))
                    {
                        shipment.RemoveLineItemIndex(index);
                        shipment.AddLineItemIndex(index - 1);
                    }
                }
            }
            //Remove item itself
            lineItem.Delete();
        }

        private void AddLineItemToShipment(int lineItemId, Shipment shipment, decimal quantity)
        {
            LineItemCollection lineItems = _orderForm.LineItems;
            LineItem lineItem = lineItems.FindItem(lineItemId);
            int index = _orderForm.LineItems.IndexOf(lineItem);

            // Nothing is added when the shipment is null or the item is not in the collection
            // (index -1).
            if (shipment != null && index != -1)
            {
                // First add in the new quantity
                shipment.AddLineItemIndex(index, quantity);
            }
        }

        #endregion

        /// <summary>
        /// Merges the shipments.
        /// </summary>
        public virtual void MergeShipments()
        {
            // Every existing shipment is deleted, and a new one is added only when the collection
            // then reports no shipments; Shipments[0] must exist afterwards.
            foreach (MetaObject obj in _orderForm.Shipments)
            {
                // Delete all existing shipments
                obj.Delete();
            }
            
            // Create new
            if (_orderForm.Shipments.Count == 0)
                _orderForm.Shipments.AddNew();

            var shipment = _orderForm.Shipments[0];

            foreach (LineItem lineItem in _orderForm.LineItems)
            {
                // Each line item's index is added once and its quantity is set to the item's full
                // Quantity, so the single shipment carries the whole form.
                if (!shipment.LineItemIndexes.Contains(_orderForm.LineItems.IndexOf(lineItem).ToString(CultureInfo.InvariantCulture)))
                {
                    shipment.AddLineItemIndex(_orderForm.LineItems.IndexOf(lineItem));
                }
                shipment.SetLineItemQuantity(_orderForm.LineItems.IndexOf(lineItem), lineItem.Quantity);
            }

            _orderForm.AcceptChanges();
        }

        public virtual void SplitShipment(ICollection<ShippingPackage> shippingPackages)
        {
            // Null or empty input leaves the form untouched.
            if ((shippingPackages == null) || (shippingPackages.Count == 0))
                return;
            var packages = shippingPackages.ToList();
            // Now create additional shipments
            for (var i = 1; i < packages.Count; i++)
            {
                var package = packages[i];
                var shipment = _orderForm.Shipments.AddNew();
                UpdateShipment(shipment, package);
            }

            // Update the first shipment
            
            var mainShipment = _orderForm.Shipments[0];
            UpdateShipment(mainShipment, packages[0]);

            _orderForm.AcceptChanges(); 
        }
    }
}
