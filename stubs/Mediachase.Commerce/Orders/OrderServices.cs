// Stand-in for the commerce host library (Mediachase.Commerce.Orders): order context, shipping gateways, rates and taxes (App_Data/Taxes.xml).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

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
            return OrderStore.Find<PurchaseOrder>(o => o.OrderGroupId == orderGroupId && o.CustomerId == customerId).FirstOrDefault();
        }

        /// <summary>The purchase order with this id, or null.</summary>
        public PurchaseOrder GetPurchaseOrderById(int orderGroupId)
        {
            return OrderStore.Find<PurchaseOrder>(o => o.OrderGroupId == orderGroupId).FirstOrDefault();
        }

        /// <summary>The customer's purchase orders, oldest first (empty when there are none).</summary>
        public PurchaseOrder[] GetPurchaseOrders(Guid customerId)
        {
            return OrderStore.Find<PurchaseOrder>(o => o.CustomerId == customerId).OrderBy(o => o.OrderGroupId).ToArray();
        }

        /// <summary>
        /// The tax rates (App_Data/Taxes.xml) of the tax category at the address: a rate's Country, State,
        /// PostalCode (prefix) and City each match when the rate leaves them empty or they equal the given value
        /// (state or region); none without a category.
        /// </summary>
        public TaxValue[] GetTaxes(Guid siteId, string taxCategory, string languageCode, string countryCode, string stateProvinceCode, string zipPostalCode, string district, string county, string city)
        {
            if (string.IsNullOrEmpty(taxCategory)) return new TaxValue[0];
            return TaxStore.Rates
                .Where(r => Same(r.Category, taxCategory)
                    && (string.IsNullOrEmpty(r.Country) || Same(r.Country, countryCode))
                    && (string.IsNullOrEmpty(r.State) || Same(r.State, stateProvinceCode) || Same(r.State, district))
                    && (string.IsNullOrEmpty(r.PostalCode) || (zipPostalCode ?? string.Empty).Trim().StartsWith(r.PostalCode, StringComparison.OrdinalIgnoreCase))
                    && (string.IsNullOrEmpty(r.City) || Same(r.City, city)))
                .Select(r => new TaxValue { TaxType = r.Type, Percentage = r.Percentage })
                .ToArray();
        }

        private static bool Same(string a, string b)
        {
            return string.Equals((a ?? string.Empty).Trim(), (b ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>The tax rates of App_Data/Taxes.xml (Tax elements), read again when the file changes.</summary>
    internal static class TaxStore
    {
        private const string RelativePath = "App_Data/Taxes.xml";
        private static readonly object Sync = new object();
        private static List<TaxRate> _rates;
        private static DateTime _readWriteTime;

        public static List<TaxRate> Rates
        {
            get
            {
                var path = HostState.MapPath(RelativePath);
                var writeTime = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
                lock (Sync)
                {
                    if (_rates == null || writeTime != _readWriteTime)
                    {
                        var rates = new List<TaxRate>();
                        if (writeTime != DateTime.MinValue)
                        {
                            foreach (var e in XDocument.Load(path).Root.Elements("Tax"))
                            {
                                rates.Add(new TaxRate
                                {
                                    Name = (string)e.Attribute("Name"),
                                    Type = (TaxType)Enum.Parse(typeof(TaxType), (string)e.Attribute("Type") ?? "SalesTax", true),
                                    Category = (string)e.Attribute("Category"),
                                    Country = (string)e.Attribute("Country"),
                                    State = (string)e.Attribute("State"),
                                    PostalCode = (string)e.Attribute("PostalCode"),
                                    City = (string)e.Attribute("City"),
                                    Percentage = double.Parse((string)e.Attribute("Percentage"), CultureInfo.InvariantCulture)
                                });
                            }
                        }
                        _rates = rates;
                        _readWriteTime = writeTime;
                    }
                    return _rates;
                }
            }
        }

        internal sealed class TaxRate
        {
            public string Name;
            public TaxType Type;
            public string Category;
            public string Country;
            public string State;
            public string PostalCode;
            public string City;
            public double Percentage;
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
