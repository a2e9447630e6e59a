// Stand-in for the commerce host library (Mediachase.Commerce.Orders.Managers): countries, payment/shipping methods, notes and order edits.
using System;
using Mediachase.Commerce.Orders.Dto;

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

    public static class PaymentManager
    {
        /// <summary>The payment method with this id; Guid.Empty gives an empty DTO to add rows to.</summary>
        public static PaymentMethodDto GetPaymentMethod(Guid paymentMethodId, bool returnInactive)
        {
            throw new NotImplementedException();
        }

        /// <summary>The payment methods of a language (empty string: all languages).</summary>
        public static PaymentMethodDto GetPaymentMethods(string languageId, bool returnInactive)
        {
            throw new NotImplementedException();
        }

        public static PaymentMethodDto GetPaymentMethods(string languageId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Stores the added, changed and deleted rows of the DTO.</summary>
        public static void SavePayment(PaymentMethodDto dto)
        {
            throw new NotImplementedException();
        }
    }

    public static class ShippingManager
    {
        /// <summary>The shipping method with this id; Guid.Empty gives an empty DTO to add rows to.</summary>
        public static ShippingMethodDto GetShippingMethod(Guid shippingMethodId, bool returnInactive)
        {
            throw new NotImplementedException();
        }

        public static ShippingMethodDto GetShippingMethod(Guid shippingMethodId)
        {
            throw new NotImplementedException();
        }

        /// <summary>The shipping options and the methods of a language (empty string: all languages).</summary>
        public static ShippingMethodDto GetShippingMethods(string languageId, bool returnInactive)
        {
            throw new NotImplementedException();
        }

        public static ShippingMethodDto GetShippingMethods(string languageId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Stores the added, changed and deleted rows of the DTO.</summary>
        public static void SaveShipping(ShippingMethodDto dto)
        {
            throw new NotImplementedException();
        }
    }

    public enum OrderNoteTypes
    {
        System
    }

    public static class OrderNotesManager
    {
        public static void AddNoteToPurchaseOrder(PurchaseOrder purchaseOrder, string noteDetails, OrderNoteTypes type, Guid customerId)
        {
            throw new NotImplementedException();
        }
    }

    public static class OrderStatusManager
    {
        public static void RecalculatePurchaseOrder(PurchaseOrder purchaseOrder)
        {
            throw new NotImplementedException();
        }
    }

    public static class PurchaseOrderManager
    {
        public static void MoveLineItemToShipment(PurchaseOrder purchaseOrder, int lineItemId, Shipment fromShipment, Shipment toShipment, decimal quantity)
        {
            throw new NotImplementedException();
        }
    }
}
