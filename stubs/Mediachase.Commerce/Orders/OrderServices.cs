// Stand-in for the commerce host library (Mediachase.Commerce.Orders): order context, workflows, shipping gateways, rates and taxes.
using System;

namespace Mediachase.Commerce.Orders
{
    public class OrderContext
    {
        private static readonly OrderContext _current = new OrderContext();

        public static OrderContext Current
        {
            get { return _current; }
        }

        /// <summary>The customer's purchase order with this id, or null.</summary>
        public PurchaseOrder GetPurchaseOrder(Guid customerId, int orderGroupId)
        {
            throw new NotImplementedException();
        }

        public PurchaseOrder GetPurchaseOrderById(int orderGroupId)
        {
            throw new NotImplementedException();
        }

        public PurchaseOrder[] GetPurchaseOrders(Guid customerId)
        {
            throw new NotImplementedException();
        }

        public TaxValue[] GetTaxes(Guid siteId, string taxCategory, string languageCode, string countryCode, string stateProvinceCode, string zipPostalCode, string district, string county, string city)
        {
            throw new NotImplementedException();
        }
    }

    public static class OrderGroupWorkflowManager
    {
        public const string CartPrepareWorkflowName = "CartPrepare";
        public const string CartCheckOutWorkflowName = "CartCheckout";

        /// <summary>
        /// Runs a named workflow over the order group: "CartValidate" re-prices and validates, "CartPrepare"
        /// computes shipping, tax and discount totals, "CartCheckout" processes the payments.
        /// </summary>
        public static object RunWorkflow(OrderGroup orderGroup, string workflowName)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>Implemented by shipping providers, created by class name from a shipping option row.</summary>
    public interface IShippingGateway
    {
        ShippingRate GetRate(Guid methodId, Shipment shipment, ref string message);
    }

    public class ShippingRate
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public string CurrencyCode { get; set; }
    }

    public enum TaxType
    {
        SalesTax
    }

    public class TaxValue
    {
        public TaxType TaxType { get; set; }
        public double Percentage { get; set; }
    }
}
