// Stand-in for the commerce host library (Mediachase.Commerce.Orders): the order workflows (validate, prepare, checkout) and their steps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Marketing;
using Mediachase.Commerce.Orders.Exceptions;
using Mediachase.Commerce.Orders.Managers;
using Mediachase.Commerce.Plugins.Payment;
using Mediachase.Commerce.Shared;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Website.Helpers;

namespace Mediachase.Commerce.Orders
{
    public static class OrderGroupWorkflowManager
    {
        internal const string CartValidateWorkflowName = "CartValidate";
        public const string CartPrepareWorkflowName = "CartPrepare";
        public const string CartCheckOutWorkflowName = "CartCheckout";

        /// <summary>
        /// Runs a named workflow over the order group and returns its warnings (string[]):
        /// "CartValidate" drops lines that can no longer be bought, caps quantities to what can be ordered,
        /// prices the lines from the catalog (StoreHelper.GetSalePrice, visitor's currency), applies the
        /// promotions and sums the totals; "CartPrepare" applies the promotions, prices each shipment through
        /// its method's shipping gateway, adds the taxes of the shipping addresses and sums the totals;
        /// "CartCheckout" runs each payment through its payment method's gateway (a declined payment throws
        /// PaymentException), then sums the payment totals and the totals.
        /// </summary>
        public static object RunWorkflow(OrderGroup orderGroup, string workflowName)
        {
            if (orderGroup == null) throw new ArgumentNullException("orderGroup");
            var warnings = new List<string>();
            if (string.Equals(workflowName, CartValidateWorkflowName, StringComparison.OrdinalIgnoreCase))
            {
                OrderCalculator.ValidateLines(orderGroup, warnings);
                OrderCalculator.PriceLines(orderGroup);
                OrderCalculator.ApplyPromotions(orderGroup);
                OrderCalculator.SumTotals(orderGroup);
            }
            else if (string.Equals(workflowName, CartPrepareWorkflowName, StringComparison.OrdinalIgnoreCase))
            {
                OrderCalculator.NormalizeShipments(orderGroup);
                OrderCalculator.ApplyPromotions(orderGroup);
                OrderCalculator.SumTotals(orderGroup);
                OrderCalculator.PriceShipments(orderGroup, warnings);
                OrderCalculator.CalculateTaxes(orderGroup);
                OrderCalculator.SumTotals(orderGroup);
            }
            else if (string.Equals(workflowName, CartCheckOutWorkflowName, StringComparison.OrdinalIgnoreCase))
            {
                OrderCalculator.ProcessPayments(orderGroup);
                OrderCalculator.SumTotals(orderGroup);
            }
            else
            {
                throw new ArgumentException("Unknown order workflow '" + workflowName + "'.", "workflowName");
            }
            return warnings.ToArray();
        }
    }

    /// <summary>The steps of the workflows; amounts are in the group's BillingCurrency.</summary>
    internal static class OrderCalculator
    {
        /// <summary>
        /// Removes the lines whose entry is gone, inactive, outside its dates, without a price or out of
        /// stock, and lowers quantities above what can be ordered; then fixes the shipments.
        /// </summary>
        public static void ValidateLines(OrderGroup group, List<string> warnings)
        {
            var now = FrameworkContext.Current.CurrentDateTime;
            foreach (var form in group.OrderForms)
            {
                foreach (var line in form.LineItems)
                {
                    var entry = CatalogContext.Current.GetCatalogEntry(line.CatalogEntryId);
                    string problem = null;
                    if (entry == null) problem = "is no longer sold";
                    else if (!entry.IsActive || entry.StartDate > now || entry.EndDate < now) problem = "is not available";
                    else if (entry.ItemAttributes == null || entry.ItemAttributes.ListPrice == null) problem = "has no price";
                    else if (entry.ItemAttributes.MaxQuantity <= 0 || line.Quantity <= 0) problem = "is out of stock";
                    else if (line.Quantity > entry.ItemAttributes.MaxQuantity)
                    {
                        line.Quantity = entry.ItemAttributes.MaxQuantity;
                        warnings.Add(string.Format(CultureInfo.InvariantCulture, "Only {0:0.##} of '{1}' can be ordered; the quantity was lowered.", line.Quantity, line.DisplayName ?? line.CatalogEntryId));
                    }
                    if (problem != null)
                    {
                        warnings.Add(string.Format(CultureInfo.InvariantCulture, "'{0}' {1} and was removed.", line.DisplayName ?? line.CatalogEntryId, problem));
                        RemoveLine(form, line);
                    }
                }
            }
            NormalizeShipments(group);
        }

        /// <summary>Removes a line item and renumbers the shipments' indexes after it.</summary>
        public static void RemoveLine(OrderForm form, LineItem line)
        {
            int index = form.LineItems.IndexOf(line);
            if (index < 0) return;
            foreach (var shipment in form.Shipments)
            {
                shipment.LineItemRemoved(index);
            }
            line.Delete();
        }

        /// <summary>
        /// Each form with line items has a shipment; indexes past the line items are dropped, and line items
        /// that no shipment holds go into the first shipment.
        /// </summary>
        public static void NormalizeShipments(OrderGroup group)
        {
            foreach (var form in group.OrderForms)
            {
                int count = form.LineItems.Count;
                foreach (var shipment in form.Shipments)
                {
                    shipment.RemoveIndexes(i => i < 0 || i >= count);
                }
                if (count == 0) continue;
                if (form.Shipments.Count == 0) form.Shipments.AddNew();
                for (int index = 0; index < count; index++)
                {
                    if (!form.Shipments.Any(s => s.HasIndex(index))) form.Shipments[0].AddLineItemIndex(index);
                }
            }
        }

        /// <summary>Prices each line at the entry's sale price for its quantity, in the visitor's currency.</summary>
        public static void PriceLines(OrderGroup group)
        {
            group.BillingCurrency = SiteContext.Current.CurrencyCode;
            foreach (var form in group.OrderForms)
            {
                foreach (var line in form.LineItems)
                {
                    var entry = CatalogContext.Current.GetCatalogEntry(line.CatalogEntryId);
                    var price = entry == null ? null : StoreHelper.GetSalePrice(entry, line.Quantity);
                    if (price == null) continue;
                    line.ListPrice = price.Amount;
                    if (string.IsNullOrEmpty(line.DisplayName)) line.DisplayName = StoreHelper.GetEntryDisplayName(entry);
                }
            }
        }

        /// <summary>
        /// Replaces the discounts: entry promotions (group Catalog) become line item discounts, order
        /// promotions (group Order) become order form discounts, spread over the lines' OrderLevelDiscountAmount.
        /// Coupon promotions count when their code is in MarketingContext.Current.
        /// </summary>
        public static void ApplyPromotions(OrderGroup group)
        {
            var populate = new PromotionEntryPopulate();
            foreach (var form in group.OrderForms)
            {
                form.Discounts.Clear();
                form.DiscountAmount = 0m;
                var lines = form.LineItems.ToArray();
                foreach (var line in lines)
                {
                    line.Discounts.Clear();
                    line.LineItemDiscountAmount = 0m;
                    line.OrderLevelDiscountAmount = 0m;
                }
                lines = lines.Where(l => l.Quantity > 0).ToArray();
                if (lines.Length == 0) continue;

                var entries = new Dictionary<PromotionEntry, LineItem>();
                var set = new PromotionEntriesSet();
                foreach (var line in lines)
                {
                    var entry = new PromotionEntry(null, null, line.CatalogEntryId, line.ListPrice) { Quantity = line.Quantity };
                    populate.Populate(ref entry, line);
                    set.Entries.Add(entry);
                    entries.Add(entry, line);
                }
                var context = new PromotionContext { TargetGroup = PromotionGroup.GetPromotionGroup(PromotionGroup.PromotionGroupKey.Catalog).Key, SourceEntriesSet = set, TargetEntriesSet = set };
                PromotionEngine.Evaluate(context, new PromotionFilter { IncludeCoupons = true });
                foreach (var record in context.PromotionResult.PromotionRecords.Where(r => r.Entry != null && r.Amount > 0))
                {
                    var line = entries[record.Entry];
                    line.Discounts.Add(new LineItemDiscount { DiscountCode = record.DiscountCode, DiscountAmount = record.Amount });
                    line.LineItemDiscountAmount += record.Amount;
                }

                var orderSet = new PromotionEntriesSet();
                foreach (var pair in entries)
                {
                    var net = pair.Value.ListPrice * pair.Value.Quantity - pair.Value.LineItemDiscountAmount;
                    orderSet.Entries.Add(new PromotionEntry(pair.Key.CatalogNames, pair.Key.CatalogNodeCodes, pair.Key.CatalogEntryCode, net / pair.Value.Quantity) { Quantity = pair.Value.Quantity });
                }
                var subtotal = lines.Sum(l => l.ListPrice * l.Quantity - l.LineItemDiscountAmount);
                var orderContext = new PromotionContext { TargetGroup = PromotionEngine.OrderGroup, SourceEntriesSet = orderSet, TargetEntriesSet = orderSet };
                PromotionEngine.Evaluate(orderContext, new PromotionFilter { IncludeCoupons = true });
                foreach (var record in orderContext.PromotionResult.PromotionRecords.Where(r => r.Amount > 0))
                {
                    var amount = Math.Min(record.Amount, subtotal - form.DiscountAmount);
                    if (amount <= 0) break;
                    form.Discounts.Add(new OrderFormDiscount { DiscountCode = record.DiscountCode, DiscountAmount = amount });
                    form.DiscountAmount += amount;
                }

                // The order discount is spread over the lines in proportion to their amounts; the last line takes the rest.
                var spread = 0m;
                for (int i = 0; i < lines.Length && subtotal > 0; i++)
                {
                    var net = lines[i].ListPrice * lines[i].Quantity - lines[i].LineItemDiscountAmount;
                    var share = i == lines.Length - 1 ? form.DiscountAmount - spread : Math.Round(form.DiscountAmount * net / subtotal, 2, MidpointRounding.AwayFromZero);
                    lines[i].OrderLevelDiscountAmount = share;
                    spread += share;
                }
            }
        }

        /// <summary>
        /// Prices each shipment that has a method and items through the IShippingGateway named by its method's
        /// shipping option (ClassName), converted into the group's currency; the form's ShippingTotal is their sum.
        /// </summary>
        public static void PriceShipments(OrderGroup group, List<string> warnings)
        {
            foreach (var form in group.OrderForms)
            {
                var total = 0m;
                foreach (var shipment in form.Shipments)
                {
                    shipment.ShippingCost = 0m;
                    if (shipment.ShippingMethodId == Guid.Empty || Shipment.GetShipmentLineItems(shipment).Count == 0) continue;
                    var methods = ShippingManager.GetShippingMethod(shipment.ShippingMethodId, true);
                    var method = methods.ShippingMethod.Count == 0 ? null : methods.ShippingMethod[0];
                    var option = method == null ? null : method.ShippingOptionRow;
                    var type = option == null || string.IsNullOrEmpty(option.ClassName) ? null : Type.GetType(option.ClassName, false);
                    if (type == null)
                    {
                        warnings.Add("No shipping gateway for the shipping method " + shipment.ShippingMethodId + ".");
                        continue;
                    }
                    var gateway = (IShippingGateway)Activator.CreateInstance(type);
                    string message = string.Empty;
                    var rate = gateway.GetRate(shipment.ShippingMethodId, shipment, ref message);
                    if (rate == null)
                    {
                        warnings.Add(string.IsNullOrEmpty(message) ? "No shipping rate for the shipping method " + shipment.ShippingMethodId + "." : message);
                        continue;
                    }
                    var currency = string.IsNullOrEmpty(group.BillingCurrency) ? SiteContext.Current.CurrencyCode : group.BillingCurrency;
                    shipment.ShippingCost = Math.Round(CurrencyFormatter.ConvertCurrency(rate.Price, rate.CurrencyCode, ref currency), 2, MidpointRounding.AwayFromZero);
                    total += shipment.ShippingCost;
                }
                form.ShippingTotal = total;
            }
        }

        /// <summary>
        /// The form's TaxTotal: for each shipment with an address, the sales taxes (OrderContext.GetTaxes) of each
        /// item's tax category at that address, on the item's extended price for the quantity shipped.
        /// </summary>
        public static void CalculateTaxes(OrderGroup group)
        {
            foreach (var form in group.OrderForms)
            {
                var tax = 0m;
                foreach (var shipment in form.Shipments)
                {
                    var address = group.OrderAddresses.FirstOrDefault(a => a.Name != null && a.Name == shipment.ShippingAddressId);
                    if (address == null) continue;
                    for (int index = 0; index < form.LineItems.Count; index++)
                    {
                        var line = form.LineItems[index];
                        var quantity = shipment.QuantityAt(index);
                        if (quantity <= 0 || line.Quantity <= 0) continue;
                        var record = CatalogStore.Current.FindEntry(line.CatalogEntryId);
                        if (record == null || record.Variation == null) continue;
                        var category = CatalogTaxManager.GetTaxCategoryNameById(record.Variation.TaxCategoryId);
                        var taxes = OrderContext.Current.GetTaxes(Guid.Empty, category, Thread.CurrentThread.CurrentCulture.Name, address.CountryCode,
                            address.State, address.PostalCode, address.RegionCode, string.Empty, address.City);
                        var percentage = taxes.Where(t => t.TaxType == TaxType.SalesTax).Sum(t => (decimal)t.Percentage);
                        tax += line.ExtendedPrice * Math.Min(1m, quantity / line.Quantity) * percentage / 100m;
                    }
                }
                form.TaxTotal = Math.Round(tax, 2, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Runs each payment not yet processed through the AbstractPaymentGateway named by its payment method's
        /// ClassName, then sums the processed payments into AuthorizedPaymentTotal (transaction type
        /// Authorization) and CapturedPaymentTotal (any other type).
        /// </summary>
        public static void ProcessPayments(OrderGroup group)
        {
            foreach (var form in group.OrderForms)
            {
                foreach (var payment in form.Payments)
                {
                    if (payment.Processed) continue;
                    var methods = PaymentManager.GetPaymentMethod(payment.PaymentMethodId, true);
                    if (methods.PaymentMethod.Count == 0)
                    {
                        throw new PaymentException(PaymentException.ErrorType.ConfigurationError, string.Empty, "The payment method '" + payment.PaymentMethodName + "' was not found.");
                    }
                    var className = methods.PaymentMethod[0].ClassName;
                    var type = string.IsNullOrEmpty(className) ? null : Type.GetType(className, false);
                    var gateway = type == null ? null : Activator.CreateInstance(type) as AbstractPaymentGateway;
                    if (gateway == null)
                    {
                        throw new PaymentException(PaymentException.ErrorType.ConfigurationError, string.Empty, "The payment gateway '" + className + "' was not found.");
                    }
                    string message = string.Empty;
                    if (!gateway.ProcessPayment(payment, ref message))
                    {
                        throw new PaymentException(PaymentException.ErrorType.ProviderError, string.Empty, string.IsNullOrEmpty(message) ? "The payment was declined." : message);
                    }
                    payment.Processed = true;
                }
                var processed = form.Payments.Where(p => p.Processed).ToArray();
                form.AuthorizedPaymentTotal = processed.Where(p => IsAuthorization(p)).Sum(p => p.Amount);
                form.CapturedPaymentTotal = processed.Where(p => !IsAuthorization(p)).Sum(p => p.Amount);
            }
        }

        private static bool IsAuthorization(Payment payment)
        {
            return string.IsNullOrEmpty(payment.TransactionType) || string.Equals(payment.TransactionType, TransactionType.Authorization.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Line ExtendedPrice = list price x quantity - line and order discounts; form Total = extended prices +
        /// shipping + handling + tax; the group's ShippingTotal and Total are the forms' sums.
        /// </summary>
        public static void SumTotals(OrderGroup group)
        {
            foreach (var form in group.OrderForms)
            {
                foreach (var line in form.LineItems)
                {
                    line.ExtendedPrice = line.ListPrice * line.Quantity - line.LineItemDiscountAmount - line.OrderLevelDiscountAmount;
                }
                form.Total = form.LineItems.Sum(l => l.ExtendedPrice) + form.ShippingTotal + form.HandlingTotal + form.TaxTotal;
            }
            group.ShippingTotal = group.OrderForms.Sum(f => f.ShippingTotal);
            group.Total = group.OrderForms.Sum(f => f.Total);
        }

        /// <summary>Clears the checkout state: payments, shipping choices (one shipment with every line), shipping and tax totals.</summary>
        public static void Reset(OrderGroup group)
        {
            foreach (var form in group.OrderForms)
            {
                form.Payments.Clear();
                form.AuthorizedPaymentTotal = 0m;
                form.CapturedPaymentTotal = 0m;
                while (form.Shipments.Count > 1) form.Shipments.RemoveAt(form.Shipments.Count - 1);
                if (form.Shipments.Count == 1)
                {
                    var shipment = form.Shipments[0];
                    shipment.RemoveIndexes(i => true);
                    shipment.ShippingAddressId = null;
                    shipment.ShippingMethodId = Guid.Empty;
                    shipment.ShippingMethodName = null;
                    shipment.ShippingCost = 0m;
                }
                form.ShippingTotal = 0m;
                form.HandlingTotal = 0m;
                form.TaxTotal = 0m;
            }
            NormalizeShipments(group);
            SumTotals(group);
        }
    }
}
