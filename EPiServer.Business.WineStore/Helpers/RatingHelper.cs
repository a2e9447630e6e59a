/*
 * Looks up a product's average rating and formats it either as a percentage of the five-point
 * maximum or as a two-digit rounded code. Each data source is a delegate; the parameterless
 * constructor binds the catalog, rating and product services, and the other constructors accept
 * replacements. GetPercentageOfRating goes through the _getAverageRated delegate, whereas
 * GetRoundedRating calls GetAverageRated directly.
 */
using EPiServer.Business.Commerce.Services;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Dto;
using EPiServer.Business.WineStore.Extensions;
using System;
using System.Globalization;

namespace EPiServer.Business.WineStore.Helpers
{
    public class RatingHelper
    {
        private Func<string, CatalogEntryDto> _getCatalogEntryDataObject;
        private Func<string, int, RatingMessage> _getRatingValue;
        private Func<string, double> _getAverageRated;
        private Func<string, Guid> _getProductGuid;

        /// <summary>
        /// _getAverageRated points back at this instance's own GetAverageRated, so percentage
        /// formatting uses the real lookup by default.
        /// </summary>
        public RatingHelper()
        {
            this._getCatalogEntryDataObject = CatalogContext.Current.GetCatalogEntryDto;
            this._getRatingValue = new ProductRating().GetRatingValue;
            this._getAverageRated = GetAverageRated;
            this._getProductGuid = new ProductHelper().GetProductGuid;
        }

        /// <summary>
        /// Each of these overloads sets only the delegates it receives and leaves the rest null, so
        /// callers must use only the methods those delegates serve.
        /// </summary>
        public RatingHelper(Func<string, CatalogEntryDto> getCatalogEntryDataObject, Func<string, double> getAverageRated)
        {
            this._getCatalogEntryDataObject = getCatalogEntryDataObject;
            this._getAverageRated = getAverageRated;
        }

        public RatingHelper(Func<string, CatalogEntryDto> getCatalogEntryDataObject, Func<string, int, RatingMessage> getRatingValue, Func<string, double> getAverageRated, Func<string, Guid> getProductGuid)
        {
            this._getCatalogEntryDataObject = getCatalogEntryDataObject;
            this._getRatingValue = getRatingValue;
            this._getAverageRated = getAverageRated;
            this._getProductGuid = getProductGuid;
        }

        public RatingHelper(Func<string, CatalogEntryDto> getCatalogEntryDataObject, Func<string, int, RatingMessage> getRatingValue, Func<string, Guid> getProductGuid)
        {
            this._getCatalogEntryDataObject = getCatalogEntryDataObject;
            this._getRatingValue = getRatingValue;
            this._getProductGuid = getProductGuid;
        }

        public RatingHelper(Func<string, CatalogEntryDto> getCatalogEntryDataObject, Func<string, int, RatingMessage> getRatingValue)
        {
            this._getCatalogEntryDataObject = getCatalogEntryDataObject;
            this._getRatingValue = getRatingValue;
        }

        /// <summary>
        /// Returns 0 when the catalog entry is not found; otherwise asks the rating source for the
        /// average, passing the product's Guid as a string and the first entry row's
        /// CatalogEntryId.
        /// </summary>
        public virtual double GetAverageRated(string productCode)
        {
            var entryDataObject = this._getCatalogEntryDataObject(productCode);
            if (entryDataObject == null || entryDataObject.CatalogEntry == null || entryDataObject.CatalogEntry.Count == 0)
            {
                return 0;
            }            
            return this._getRatingValue(this._getProductGuid(productCode).ToString(), entryDataObject.CatalogEntry[0].CatalogEntryId).AverageValue;
        }

        public virtual string GetPercentageOfRating(string productCode, int percentDecimalDigits)
        {
            // A new culture instance is created, so changing PercentDecimalDigits affects only
            // this formatting.
            var percentageNumberFormat = new CultureInfo("en-us", true).NumberFormat;
            percentageNumberFormat.PercentDecimalDigits = percentDecimalDigits;

            const double ratingTotalValue = 5; //Rating has max value of 5
            // For example, an average of 4 with one decimal digit gives 4 / 5 = 0.8, formatted as
            // 80.0 with a percent sign.
            return (this._getAverageRated(productCode) / ratingTotalValue).ToString("P", percentageNumberFormat);
        }

        /// <summary>
        /// Returns an empty string for a null or empty id; otherwise it returns the rounded average
        /// times ten as a whole number of at least two digits, so 3.5 gives "35" and 0 gives "00".
        /// </summary>
        public virtual string GetRoundedRating(string entryId)
        {
            if (string.IsNullOrEmpty(entryId))
            {
                return string.Empty;
            }

            double averageRatingValue = this.GetAverageRated(entryId).GetRound05AverageRated();
            return string.Format(CultureInfo.InvariantCulture, "{0:00}", averageRatingValue*10);
        }
    }
}
