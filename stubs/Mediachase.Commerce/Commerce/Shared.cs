// Stand-in for the commerce host library (Mediachase.Commerce.Shared): currency formatting/conversion and the catalog image type.
using System;
using System.Globalization;
using System.Threading;

namespace Mediachase.Commerce.Shared
{
    /// <summary>A catalog image (kept in this namespace so it does not clash with the web control Image).</summary>
    public class Image
    {
        public string Url { get; set; }
        public string ThumbnailUrl { get; set; }
    }

    public static class CurrencyFormatter
    {
        /// <summary>
        /// Converts an amount from one currency into another with the catalog's rates; without a rate
        /// (or a target) the amount stays as it is and the target becomes the source currency.
        /// </summary>
        public static decimal ConvertCurrency(decimal amount, string fromCurrencyCode, ref string toCurrencyCode)
        {
            if (string.IsNullOrEmpty(fromCurrencyCode))
            {
                return amount;
            }
            var rate = string.IsNullOrEmpty(toCurrencyCode) ? null : Catalog.CatalogStore.Current.Rate(fromCurrencyCode, toCurrencyCode);
            if (rate == null)
            {
                toCurrencyCode = fromCurrencyCode;
                return amount;
            }
            return amount * rate.Value;
        }

        /// <summary>Formats the amount in the given currency, using a culture whose currency it is (current culture preferred).</summary>
        public static string FormatCurrency(decimal amount, string currencyCode)
        {
            var culture = FindCulture(currencyCode);
            if (culture != null)
            {
                return amount.ToString("C", culture);
            }
            return string.IsNullOrEmpty(currencyCode)
                ? amount.ToString("N2", CultureInfo.CurrentCulture)
                : amount.ToString("N2", CultureInfo.CurrentCulture) + " " + currencyCode;
        }

        private static CultureInfo FindCulture(string currencyCode)
        {
            if (string.IsNullOrEmpty(currencyCode))
            {
                return null;
            }
            var current = Thread.CurrentThread.CurrentCulture;
            if (HasCurrency(current, currencyCode))
            {
                return current;
            }
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                if (HasCurrency(culture, currencyCode))
                {
                    return culture;
                }
            }
            return null;
        }

        private static bool HasCurrency(CultureInfo culture, string currencyCode)
        {
            if (culture.IsNeutralCulture || culture.LCID == CultureInfo.InvariantCulture.LCID)
            {
                return false;
            }
            try
            {
                return string.Equals(new RegionInfo(culture.Name).ISOCurrencySymbol, currencyCode, StringComparison.OrdinalIgnoreCase);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
