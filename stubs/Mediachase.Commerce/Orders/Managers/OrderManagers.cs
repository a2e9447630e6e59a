// Stand-in for the commerce host library (Mediachase.Commerce.Orders.Managers): countries, payment/shipping methods, notes and order edits.
using System;
using System.Collections.Generic;
using Mediachase.Commerce.Core;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Data.Provider;

namespace Mediachase.Commerce.Orders.Managers
{
    public static class CountryManager
    {
        public static CountryDto GetCountries()
        {
            return GetCountries(false);
        }

        public static CountryDto GetCountries(bool returnInactive)
        {
            return Load(country => returnInactive || country.Visible);
        }

        /// <summary>The country with this code (and its states); an empty Country table if none.</summary>
        public static CountryDto GetCountry(string countryCode, bool returnInactive)
        {
            return Load(country => string.Equals(country.Code, countryCode, StringComparison.OrdinalIgnoreCase) && (returnInactive || country.Visible));
        }

        /// <summary>The countries of App_Data/Countries.xml that match, with their states.</summary>
        private static CountryDto Load(Func<CountryDto.CountryRow, bool> match)
        {
            var all = new CountryDto();
            all.ReadXml(HostState.MapPath("App_Data/Countries.xml"), System.Data.XmlReadMode.IgnoreSchema);
            var result = new CountryDto();
            foreach (CountryDto.CountryRow country in all.Country.Rows)
            {
                if (!match(country)) continue;
                result.Country.ImportRow(country);
                foreach (CountryDto.StateProvinceRow state in all.StateProvince.Select("CountryId = " + country.CountryId))
                {
                    result.StateProvince.ImportRow(state);
                }
            }
            return result;
        }
    }

    /// <summary>Payment methods of the current application, kept in the PaymentMethod and PaymentMethodParameter tables.</summary>
    public static class PaymentManager
    {
        private const string Filter = "ApplicationId = @ApplicationId AND (@ReturnInactive = 1 OR IsActive = 1)";

        /// <summary>Empty: every language; otherwise the language ignoring case, and for a neutral one ("en") also its
        /// specific cultures ("en-us").</summary>
        internal const string LanguageFilter = "(@LanguageId = '' OR LanguageId = @LanguageId COLLATE NOCASE OR LanguageId LIKE @LanguageId || '-%')";

        /// <summary>The payment method with this id and its parameters; Guid.Empty gives an empty DTO to add rows to.</summary>
        public static PaymentMethodDto GetPaymentMethod(Guid paymentMethodId, bool returnInactive)
        {
            return Load(Filter + " AND PaymentMethodId = @Id", null, paymentMethodId, returnInactive);
        }

        /// <summary>The payment methods of a language (see LanguageFilter), by Ordering, with their parameters.</summary>
        public static PaymentMethodDto GetPaymentMethods(string languageId, bool returnInactive)
        {
            return Load(Filter + " AND " + LanguageFilter, languageId ?? string.Empty, Guid.Empty, returnInactive);
        }

        public static PaymentMethodDto GetPaymentMethods(string languageId)
        {
            return GetPaymentMethods(languageId, false);
        }

        /// <summary>Stores the added, changed and deleted rows of the DTO.</summary>
        public static void SavePayment(PaymentMethodDto dto)
        {
            string connectionString = CoreConfiguration.Instance.Connection.AppDatabase;
            using (var scope = new TransactionScope())
            {
                TableStore.Save(dto.PaymentMethod, connectionString);
                TableStore.Save(dto.PaymentMethodParameter, connectionString);
                scope.Complete();
            }
        }

        private static PaymentMethodDto Load(string where, string languageId, Guid id, bool returnInactive)
        {
            string connectionString = CoreConfiguration.Instance.Connection.AppDatabase;
            var parameters = new[]
            {
                new DataParameter("ApplicationId", AppContext.Current.ApplicationId, DataParameterType.UniqueIdentifier),
                new DataParameter("ReturnInactive", returnInactive, DataParameterType.Int),
                new DataParameter("LanguageId", languageId, DataParameterType.NVarChar),
                new DataParameter("Id", id, DataParameterType.UniqueIdentifier)
            };
            var dto = new PaymentMethodDto();
            TableStore.Fill(dto.PaymentMethod, connectionString, "SELECT * FROM PaymentMethod WHERE " + where + " ORDER BY Ordering, rowid", parameters);
            TableStore.Fill(dto.PaymentMethodParameter, connectionString,
                "SELECT * FROM PaymentMethodParameter WHERE PaymentMethodId IN (SELECT PaymentMethodId FROM PaymentMethod WHERE " + where + ") ORDER BY ParameterId", parameters);
            return dto;
        }
    }

    /// <summary>Shipping providers and methods of the current application, kept in the ShippingOption, ShippingMethod,
    /// ShippingCountry and ShippingRegion tables.</summary>
    public static class ShippingManager
    {
        private const string Filter = "ApplicationId = @ApplicationId AND (@ReturnInactive = 1 OR IsActive = 1)";
        private const string LanguageFilter = PaymentManager.LanguageFilter;

        /// <summary>The shipping method with this id, its provider and restrictions; Guid.Empty gives an empty DTO to add rows to.</summary>
        public static ShippingMethodDto GetShippingMethod(Guid shippingMethodId, bool returnInactive)
        {
            return Load(Filter + " AND ShippingMethodId = @Id", null, shippingMethodId, returnInactive, false);
        }

        public static ShippingMethodDto GetShippingMethod(Guid shippingMethodId)
        {
            return GetShippingMethod(shippingMethodId, false);
        }

        /// <summary>All shipping providers, and the methods of a language (see PaymentManager.LanguageFilter) with their restrictions.</summary>
        public static ShippingMethodDto GetShippingMethods(string languageId, bool returnInactive)
        {
            return Load(Filter + " AND " + LanguageFilter, languageId ?? string.Empty, Guid.Empty, returnInactive, true);
        }

        public static ShippingMethodDto GetShippingMethods(string languageId)
        {
            return GetShippingMethods(languageId, false);
        }

        /// <summary>Stores the added, changed and deleted rows of the DTO.</summary>
        public static void SaveShipping(ShippingMethodDto dto)
        {
            string connectionString = CoreConfiguration.Instance.Connection.AppDatabase;
            using (var scope = new TransactionScope())
            {
                TableStore.Save(dto.ShippingOption, connectionString);
                TableStore.Save(dto.ShippingMethod, connectionString);
                TableStore.Save(dto.ShippingCountry, connectionString);
                TableStore.Save(dto.ShippingRegion, connectionString);
                scope.Complete();
            }
        }

        private static ShippingMethodDto Load(string where, string languageId, Guid id, bool returnInactive, bool allOptions)
        {
            string connectionString = CoreConfiguration.Instance.Connection.AppDatabase;
            var parameters = new[]
            {
                new DataParameter("ApplicationId", AppContext.Current.ApplicationId, DataParameterType.UniqueIdentifier),
                new DataParameter("ReturnInactive", returnInactive, DataParameterType.Int),
                new DataParameter("LanguageId", languageId, DataParameterType.NVarChar),
                new DataParameter("Id", id, DataParameterType.UniqueIdentifier)
            };
            string methods = "SELECT ShippingMethodId FROM ShippingMethod WHERE " + where;
            var dto = new ShippingMethodDto();
            TableStore.Fill(dto.ShippingOption, connectionString, allOptions
                ? "SELECT * FROM ShippingOption WHERE ApplicationId = @ApplicationId ORDER BY rowid"
                : "SELECT * FROM ShippingOption WHERE ShippingOptionId IN (SELECT ShippingOptionId FROM ShippingMethod WHERE " + where + ")", parameters);
            TableStore.Fill(dto.ShippingMethod, connectionString, "SELECT * FROM ShippingMethod WHERE " + where + " ORDER BY rowid", parameters);
            TableStore.Fill(dto.ShippingCountry, connectionString, "SELECT * FROM ShippingCountry WHERE ShippingMethodId IN (" + methods + ")", parameters);
            TableStore.Fill(dto.ShippingRegion, connectionString, "SELECT * FROM ShippingRegion WHERE ShippingMethodId IN (" + methods + ")", parameters);
            return dto;
        }
    }

    public enum OrderNoteTypes
    {
        System
    }

    public static class OrderNotesManager
    {
        /// <summary>Adds a note (now, by the customer, of the type) to the purchase order; the caller then saves the order.</summary>
        public static void AddNoteToPurchaseOrder(PurchaseOrder purchaseOrder, string noteDetails, OrderNoteTypes type, Guid customerId)
        {
            if (purchaseOrder == null) throw new ArgumentNullException("purchaseOrder");
            purchaseOrder.Notes.Add(new OrderNote { Created = DateTime.UtcNow, CustomerId = customerId, Type = type.ToString(), Detail = noteDetails });
        }
    }

    public static class OrderStatusManager
    {
        /// <summary>Prices the order's shipments again, recalculates its taxes and sums its totals (prices and discounts stay).</summary>
        public static void RecalculatePurchaseOrder(PurchaseOrder purchaseOrder)
        {
            if (purchaseOrder == null) throw new ArgumentNullException("purchaseOrder");
            OrderCalculator.SumTotals(purchaseOrder);
            OrderCalculator.PriceShipments(purchaseOrder, new List<string>());
            OrderCalculator.CalculateTaxes(purchaseOrder);
            OrderCalculator.SumTotals(purchaseOrder);
        }
    }

    public static class PurchaseOrderManager
    {
        /// <summary>
        /// Moves a quantity (at most what the source ships) of the line item from one shipment of its form to
        /// another; moving within one shipment changes nothing.
        /// </summary>
        public static void MoveLineItemToShipment(PurchaseOrder purchaseOrder, int lineItemId, Shipment fromShipment, Shipment toShipment, decimal quantity)
        {
            if (fromShipment == null) throw new ArgumentNullException("fromShipment");
            if (toShipment == null) throw new ArgumentNullException("toShipment");
            if (fromShipment == toShipment || quantity <= 0) return;
            var form = fromShipment.Parent ?? toShipment.Parent;
            if (form == null || (purchaseOrder != null && form.Parent != purchaseOrder)) throw new ArgumentException("The shipments are not in the purchase order.");
            var line = form.LineItems.FindItem(lineItemId);
            if (line == null) throw new ArgumentException("No line item " + lineItemId + " in the order form.", "lineItemId");
            int index = form.LineItems.IndexOf(line);
            var moved = Math.Min(quantity, fromShipment.QuantityAt(index));
            if (moved <= 0) return;
            fromShipment.RemoveLineItemIndex(index, moved);
            toShipment.AddLineItemIndex(index, moved);
        }
    }
}
