/*
 * Builds the store home page. On every request it reads up to four carousel slides from numbered
 * properties of the current page and hands the non-empty ones to the carousel control. On the
 * first request only, it asks a reviews controller for the most recent reviews and sets them as
 * the review list's data source. Each property value passes through GetPropertyValue. That method
 * turns page-reference properties into friendly links and takes other values as strings. It then
 * HTML- or JavaScript-encodes the result, so a missing or empty property still comes back as an
 * encoded empty string.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using EPiServer.Business.Commerce;
using EPiServer.Core;
using EPiServer.Common.Comments;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Services;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using EPiServer.Business.WineStore.Extensions;

namespace EPiServer.Business.WineStore.UI
{
    public class Default : EPiServer.Business.Commerce.PageBase
    {
        /// <summary>
        /// Name patterns for the slide properties: {0} is filled with the slide number, so slide
        /// 2's image comes from the property Carousel2ImageUrl.
        /// </summary>
        private const string CAROUSEL_URL = "Carousel{0}ImageUrl";
        private const string CAROUSEL_TABNAME = "Carousel{0}TabName";
        private const string CAROUSEL_CAPTION = "Carousel{0}Caption";
        private const string CAROUSEL_PROMOTIONLINK = "Carousel{0}PromotionLink";
        private const string CAROUSEL_TITLE = "Carousel{0}Title";
        /// <summary>
        /// Upper bound on how many reviews the recent-review list asks for.
        /// </summary>
        private const int MAX_NUMBER_OF_RECENT_REVIEW_ITEM = 3;

        protected EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.Carousel CarouselControl;
        protected EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.AboutUs AboutUs;
        protected EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.ContentBox Deliveries;
        protected EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.ContentBox Corporate;
        protected EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.Newsletter Newsletter;
        protected EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.RecentReviews RecentReviewList;
        protected EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.Advertises AdvertiseList;

        #region Event Handlers

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The carousel is rebuilt on every request, postbacks included, while recent reviews
            // are set only when the page is not a postback.
            BindCarouselData();
            if (!IsPostBack)
            {
                BindRecentReviewData();
            }
        }

        /// <summary>
        /// Bind recent reviews data
        /// </summary>
        private void BindRecentReviewData()
        {
            RecentReviewsController reviewController = new RecentReviewsController();

            // Passes the shared comment handler, a new product search service and a response group
            // limited to catalog nodes; the returned collection becomes the list's data source as
            // is.
            RecentReviewList.DataSource = reviewController.GetRecentReviews(MAX_NUMBER_OF_RECENT_REVIEW_ITEM, CommentHandler.Instance, new SearchProductService(), new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Nodes));
        }
        
        #endregion

        #region Helpers
        private void BindCarouselData()
        {
            Collection<Carousel> carousels = new Collection<Carousel>();
            // Slides are numbered 1 to 4 inclusive. A slide whose properties are all absent or
            // empty still gets built, and is kept only when its IsNull check is false.
            for (int i = 1; i <= 4; i++)
            {
                Carousel carousel = new Carousel()
                        {
                            ImagePath = GetPropertyValue(string.Format(CultureInfo.CurrentCulture, CAROUSEL_URL, i)),
                            Caption = GetPropertyValue(string.Format(CultureInfo.CurrentCulture, CAROUSEL_CAPTION, i)),
                            TabName = GetPropertyValue(string.Format(CultureInfo.CurrentCulture, CAROUSEL_TABNAME, i), EncodeType.Html),
                            PromotionLink = GetPropertyValue(string.Format(CultureInfo.CurrentCulture, CAROUSEL_PROMOTIONLINK, i)),
                            Title = GetPropertyValue(string.Format(CultureInfo.CurrentCulture, CAROUSEL_TITLE, i))
                        };

                if (!carousel.IsNull)
                    carousels.Add(carousel);
            }

            // Assigned even when no slide qualified, so the control can receive an empty
            // collection.
            CarouselControl.CarouselImages = carousels;
        }

        /// <summary>
        /// Reads the named property of the current page. A missing or IsNull property, a null
        /// PageReference, a non-string value or an empty string all leave the value empty. A
        /// property typed as PageReference yields its friendly page link instead of its raw value.
        /// </summary>
        private string GetPropertyValue(string propertyName, EncodeType encodeType)
        {
            string propertyValue = string.Empty;
            var propertyData = this.CurrentPage.Property[propertyName];
            if (propertyData != null && !propertyData.IsNull)
            {
                if (propertyData.PropertyValueType == typeof(PageReference))
                {
                    PageReference pageRef = propertyData.Value as PageReference;
                    if (pageRef != null)
                    {
                        propertyValue = pageRef.GetFriendlyPageLink();
                    }
                }
                else
                {
                    // A value that is not a string casts to null here and is treated as empty.
                    string val = propertyData.Value as string;
                    if (!string.IsNullOrEmpty(val))
                    {
                        propertyValue = val;
                    }
                }
            }

            // Every encodeType other than Html falls to JavaScript encoding, and the empty default
            // also goes through the encoder.
            return (encodeType == EncodeType.Html) ? propertyValue.ToHtmlEncoded() : propertyValue.ToJavaScriptEncoded();
        }

        /// <summary>
        /// Shorthand that always JavaScript-encodes.
        /// </summary>
        private string GetPropertyValue(string propertyName)
        {
            return GetPropertyValue(propertyName, EncodeType.JavaScript);
        }

        #endregion
    }
}
