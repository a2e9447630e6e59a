/*
 * Collects extension helpers used across the wine store pages. They build links for pages, catalog
 * entries and images, edit the request query string from a JSON filter string, register scripts
 * and meta tags on a Web Forms page, round ratings, and format shipping, address and date text.
 * Most of them fetch data through static contexts such as DataFactory.Instance,
 * CatalogContext.Current and SiteContext.Current rather than taking it as arguments. Null inputs
 * are generally answered with an empty string, false, null or no action instead of an exception.
 * The date formatter reads IsFormat24H from the start page to choose between 24-hour and 12-hour
 * times.
 */
using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.Commerce.DynamicEntities;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Common;
using EPiServer.Common.Comments;
using EPiServer.Core;
using EPiServer.Mail.Core;
using EPiServer.SpecializedProperties;
using EPiServer.ServiceLocation;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Commerce.Shared;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Website.Helpers;

namespace EPiServer.Business.WineStore.Extensions
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Get friendly link of the pageReference.
        /// </summary>
        /// <param name="pageReference"></param>
        /// <returns></returns>
        public static string GetFriendlyPageLink(this PageReference pageReference)
        {
            // A null reference gives an empty string; otherwise the page's LinkURL is passed
            // through the site's URL rewrite provider with UTF-8, so the result is in its
            // external, friendly form.
            if (pageReference == null)
            {
                return string.Empty;
            }
            PageData page = DataFactory.Instance.GetPage(pageReference);
            UrlBuilder urlBuilder = new UrlBuilder(new Uri(page.LinkURL, UriKind.RelativeOrAbsolute));
            Global.UrlRewriteProvider.ConvertToExternal(urlBuilder, page.PageLink, Encoding.UTF8);
            return urlBuilder.ToString();
        }

        /// <summary>
        /// Catalog entries is empty whether the Id is null and the totalResult is zero
        /// </summary>
        /// <param name="entries"></param>
        /// <returns></returns>
        /// <remarks>Would be good if this was part of CatalogContext.SearchEntries method</remarks>
        public static bool IsEmpty(this Entries entries)
        {
            // Both conditions must hold, so entries with a null Entry array but a non-zero
            // TotalResults still count as non-empty.
            return entries.Entry == null && entries.TotalResults == 0;
        }

        public static void UpdateQueryString(this NameValueCollection queryString, string catalogNodeCode, string mappedFilters)
        {
            if (queryString != null)
            {
                // Temporary change IsReadOnly flag
                var isReadOnlyProperty = typeof(NameValueCollection).GetProperty("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic);
                // A read-only collection such as the request's query string rejects writes, so its
                // non-public IsReadOnly flag is cleared through reflection here and set back at
                // the end.
                isReadOnlyProperty.SetValue(queryString, false, null);

                // The node code replaces one already in the query string.
                queryString["nc"] = catalogNodeCode;

                // mappedFilters is a flat JSON object of string pairs; a null or empty string
                // yields null, and then only the node code is written. For
                // {"color":"red","year":""}, color is set to red and year is removed.
                var mapped = mappedFilters.ParseJsonToDictionary();
                if (mapped != null)
                {
                    foreach (var key in mapped.Keys)
                    {
                        if (string.IsNullOrEmpty(mapped[key]))
                        {
                            //Remove parameters that have been reset to empty
                            queryString.Remove(key);
                        }
                        else
                        {
                            queryString[key] = mapped[key];
                        }
                    }
                }
                // Restores read-only mode so that later code cannot change the collection.
                isReadOnlyProperty.SetValue(queryString, true, null);
            }
        }

        public static void UpdateImageLinks(this Image[] images, string language)
        {
            if (images != null)
            {
                // Each non-empty Url and ThumbnailUrl is rewritten in place to carry the given
                // language, while empty ones are left as they are.
                foreach (Image image in images)
                {
                    if (!string.IsNullOrEmpty(image.Url))
                    {
                        image.Url = UriSupport.AddLanguageSelection(image.Url, language);
                    }
                    if (!string.IsNullOrEmpty(image.ThumbnailUrl))
                    {
                        image.ThumbnailUrl = UriSupport.AddLanguageSelection(image.ThumbnailUrl, language);
                    }
                }
            }
        }

        public static void AddRange(this Collection<string> collection, Collection<string> newCollection)
        {
            // Items are appended in their original order; if either collection is null, nothing
            // happens.
            if (collection != null && newCollection != null)
            {
                foreach (string item in newCollection)
                {
                    collection.Add(item);
                }
            }
        }

        #region HtmlControl

        public static void RegisterStartupClientScriptFile(this Page page, string key, string rootRelativePath)
        {
            if (page == null)
            {
                return;
            }

            string scriptHtml = string.Format(CultureInfo.InvariantCulture, "<script src='{0}' type='text/javascript'></script>", rootRelativePath);
            // The script tag is already built, so RegisterStartupScript is told not to add tags.
            // ASP.NET registers a given page type and key only once, so repeated calls with the
            // same key add the file once.
            page.ClientScript.RegisterStartupScript(page.GetType(), key, scriptHtml, false);
        }

        /// <summary>
        /// Registers a meta tag.
        /// </summary>
        /// <typeparam name="T">Type of the meta tag.</typeparam>
        /// <param name="page">Page instance.</param>
        /// <param name="key">Control ID of the meta tag. This value can be null.</param>
        /// <param name="metaContent">Meta tag content.</param>
        /// <param name="attributes">A list of the meta tag attributes.</param>        
        /// <returns></returns>
        public static T RegisterMetaTag<T>(this Page page, string key, string metaContent, params KeyValuePair<string, string>[] attributes)
            where T : HtmlMeta, new()
        {
            // Returns null when there is no page header, or when a control with the key already
            // exists there, so a keyed tag is registered at most once.
            if (page == null || page.Header == null)
            {
                return null;
            }

            T metaTag = new T();

            if (!string.IsNullOrEmpty(key))
            {
                if (page.Header.FindControl(key) != null)
                {
                    return null;
                }
                metaTag.ID = key;
            }

            // The content attribute is added inside this block; with the params form, a call
            // without attributes passes an empty array, so content is still written.
            if (attributes != null)
            {
                foreach (KeyValuePair<string, string> attribute in attributes)
                {
                    metaTag.Attributes.Add(attribute.Key, attribute.Value);
                }
                metaTag.Attributes.Add("content", metaContent);
            }

            page.Header.Controls.Add(metaTag);
            return metaTag;
        }

        public static bool IsAvailable(this IComment comment)
        {
            // A comment counts as available only when its commented entity resolves to a product
            // entity whose catalog entry can still be loaded; any missing link in that chain gives
            // false.
            if (comment == null || comment.CommentedEntity == null || comment.CommentedEntity.GetEntity() == null)
            {
                return false;
            }
            ProductEntity product = ProductEntityHandler.GetProductEntity(comment.CommentedEntity.GetEntity().UniqueID, comment.CommentedEntity.ID);
            if (product == null)
            {
                return false;
            }
            Entry entry = CatalogContext.Current.GetCatalogEntry(product.CatalogEntryId);
            return entry != null;
        }
    #endregion

        #region double
        /// <summary>
        /// get value from rated list
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double GetRound05AverageRated(this double value)
        {
            // Rounds to the nearest half by doubling, rounding to a whole number and halving. For
            // example, 3.7 becomes 7.4, rounds to 7, and returns 35 / 10 = 3.5, while 3.8 gives
            // 7.6, then 8, then 4.0.
            return Round(value * 2) * 5 / 10;
        }

        /// <summary>
        /// get round integer number value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double Round(this double value)
        {
            // Halves round upward toward positive infinity: 2.5 has floor 2 and fraction 0.5,
            // giving 3, and -1.5 has floor -2 and fraction 0.5, giving -1.
            double i = Math.Floor(value);
            double f = value - i;

            return (f < 0.5) ? i : i + 1;
        }
        #endregion

        #region LineItem
        /// <summary>
        /// Acts just like LineItem.DisplayName but in language specified in SiteContext.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="maxSize">Maximum number of chars the string should contain.</param>
        /// <returns></returns>
        public static string GetDisplayNameOfCurrentLanguage(this LineItem item, int maxSize)
        {
            if (item == null)
            {
                return string.Empty;
            }

            // The thread's UI culture is switched to the site language so that the catalog entry
            // and its display name load in that language, then restored before returning.
            CultureInfo currentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(SiteContext.Current.LanguageName);
            var entry = CatalogContext.Current.GetCatalogEntry(item.CatalogEntryId, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.CatalogEntryInfo));

            // The loaded entry's name is preferred over the line item's stored DisplayName; a
            // maxSize of zero or less means a limit of 100 characters.
            string ret = entry != null ? StoreHelper.GetEntryDisplayName(entry).StripPreviewText(maxSize <= 0 ? 100 : maxSize) : item.DisplayName.StripPreviewText(maxSize <= 0 ? 100 : maxSize);

            System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;

            return ret;
        }

        public static string GetXhtmlProperty(this PageData currentPage, string propertyName)
        {
            if (currentPage == null)
            {
                return string.Empty;
            }
            PageData startPage = DataFactory.Instance.GetPage(PageReference.StartPage);

            // Falls back to the start page's property when the current page has none or its value
            // is not a string.
            string xhtmlString = currentPage[propertyName] as string ?? startPage[propertyName] as string;

            // Only a non-empty value that forms a non-null XHTML property is rendered to a web
            // string; anything else gives an empty string.
            if (!string.IsNullOrEmpty(xhtmlString))
            {
                PropertyXhtmlString xProperty = new PropertyXhtmlString(xhtmlString);
                if (!xProperty.IsNull)
                {
                    return xProperty.ToWebString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks whether the entry is BUNDLE or PACKAGE.
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public static bool IsBundleOrPackage(this Entry entry)
        {
            if (entry == null)
            {
                return false;
            }

            // The entry type is matched against Bundle and Package, ignoring case.
            return entry.EntryType.Equals("Bundle", StringComparison.OrdinalIgnoreCase) || entry.EntryType.Equals("Package", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Get entry link
        /// </summary>
        /// <param name="lineItem"></param>
        /// <returns></returns>
        public static string GetEntryLink(this LineItem lineItem)
        {
            if (lineItem == null)
            {
                return string.Empty;
            }

            // A line item whose catalog entry no longer loads gives an empty link.
            var entry = CatalogContext.Current.GetCatalogEntry(lineItem.CatalogEntryId);
            if (entry == null)
            {
                return string.Empty;
            }

            return UriSupport.ResolveUrlBySettings(StoreHelper.GetEntryUrl(entry));
        }

        /// <summary>
        /// Gets the entry's thumbnail image.
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public static string GetThumbnailImageLink(this Entry entry)
        {
            return GetImageLink(entry, AssetGroup.SmallAssetGroup);
        }

        /// <summary>
        /// Gets the entry's detail image.
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public static string GetDetailImageLink(this Entry entry)
        {
            return GetImageLink(entry, AssetGroup.MediumAssetGroup);
        }

        private static string GetImageLink(Entry entry, AssetGroup assetGroup)
        {
            // Asks an AssetController for the entry's full path in the requested asset group,
            // small for thumbnails and medium for detail images, and resolves it to a URL through
            // the site settings.
            AssetController assetController = new AssetController(entry);
            return UriSupport.ResolveUrlBySettings(assetController.GetFullPath(assetGroup, true));
        }
    #endregion

        #region RecipientContainer
        /// <summary>
        /// Return whether container contains email
        /// </summary>
        /// <param name="container"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public static bool ContainEmail(this RecipientContainer container, string email)
        {
            // Email addresses are compared ignoring case; a null container or a null recipient
            // list gives false.
            return container != null && container.GetRecipients() != null 
                && container.GetRecipients().Where(p => p.Email.Equals(email, StringComparison.OrdinalIgnoreCase)).Count() > 0;
        }
        #endregion

        #region Shipment
        /// <summary>
        /// Get display name of shipping method
        /// </summary>
        /// <param name="shipment"></param>
        /// <returns></returns>
        public static string GetDisplayName(this Shipment shipment)
        {
            if (shipment == null)
            {
                return string.Empty;
            }

            // Looks up the shipment's method and returns the display name of its first row, or an
            // empty string when no method row is found.
            ShippingMethodDto shipMethod = Mediachase.Commerce.Orders.Managers.ShippingManager.GetShippingMethod(shipment.ShippingMethodId, true);
            if (shipMethod != null && shipMethod.ShippingMethod.Count > 0)
            {
                return shipMethod.ShippingMethod[0].DisplayName;
            }

            return string.Empty;
        }
    #endregion

        #region Guid
        /// <summary>
        /// Gets the shipping address name plus address id
        /// </summary>
        /// <param name="addressId">Address Id</param>
        /// <returns>The shipping address name plus address id</returns>
        public static string GetShippingAddressName(this Guid addressId)
        {
            // The Guid is written in its default hyphenated form directly after the prefix, with
            // no separator.
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}", StoreConstants.ShippingAddressPrefix, addressId);
        }
        #endregion

        #region PageData
        public static bool IsFormat24H
        {
            get
            {
                // Read from the start page on every access; a missing or non-boolean value means
                // 12-hour format.
                PageData startPage = DataFactory.Instance.GetPage(PageReference.StartPage);
                if (startPage["IsFormat24H"] != null)
                {
                    bool isFormat24H = false;
                    if (bool.TryParse(startPage["IsFormat24H"].ToString(), out isFormat24H))
                    {
                        return isFormat24H;
                    }
                }

                return false;
            }
        }
    #endregion

        #region DateTime
        public static string FormatDate(this DateTime date, string pattern)
        {
          return date.ToString(pattern, CultureInfo.InvariantCulture);
        }

        public static string FormatDateTimeSince(this DateTime dateTime)
        {
            string result = null;
            // A negative difference means a future time, which falls to the last branch and is
            // shown as month and day.
            TimeSpan difference = DateTime.Now - dateTime;
            if (difference.TotalDays >= 0)
            {
                // Times since midnight six days ago use relative wording (today, yesterday, or the
                // weekday name), and older ones use the month name and day. For example, on a
                // Wednesday afternoon a Monday morning time reads "Monday, at 9:05 AM", with the
                // translated word for at.
                if (dateTime >= DateTime.Today.AddDays(-6))
                {
                    // Within this seven-day window no two days share a day-of-month number, so
                    // comparing Day alone separates today and yesterday.
                    if (dateTime.Day == DateTime.Today.Day)
                    {
                        // The time is HH:mm when IsFormat24H is set, otherwise h:mm tt in upper
                        // case, such as 9:05 PM; all names and times use the invariant culture.
                        result += string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}",
                            LanguageManager.Instance.Translate("/general/time/today"),
                            LanguageManager.Instance.Translate("/general/time/at"),
                            IsFormat24H ? dateTime.ToString("HH:mm", CultureInfo.InvariantCulture) : dateTime.ToString("h:mm tt", CultureInfo.InvariantCulture).ToUpperInvariant());
                    }
                    else if (dateTime.Day == DateTime.Today.AddDays(-1).Day)
                    {
                        result += string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}",
                            LanguageManager.Instance.Translate("/general/time/yesterday"),
                            LanguageManager.Instance.Translate("/general/time/at"),
                            IsFormat24H ? dateTime.ToString("HH:mm", CultureInfo.InvariantCulture) : dateTime.ToString("h:mm tt", CultureInfo.InvariantCulture).ToUpperInvariant());
                    }
                    else
                    {
                        result += string.Format(CultureInfo.InvariantCulture, "{0}, {1} {2}",
                            dateTime.ToString("dddd", CultureInfo.InvariantCulture),
                            LanguageManager.Instance.Translate("/general/time/at"),
                            IsFormat24H ? dateTime.ToString("HH:mm", CultureInfo.InvariantCulture) : dateTime.ToString("h:mm tt", CultureInfo.InvariantCulture).ToUpperInvariant());
                    }
                }
                else
                {
                    result += string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}",
                         dateTime.ToString("MMMM d", CultureInfo.InvariantCulture),
                         LanguageManager.Instance.Translate("/general/time/at"),
                         IsFormat24H ? dateTime.ToString("HH:mm", CultureInfo.InvariantCulture) : dateTime.ToString("h:mm tt", CultureInfo.InvariantCulture).ToUpperInvariant());
                }
            }
            else
            {
                result += string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}",
                         dateTime.ToString("MMMM d", CultureInfo.InvariantCulture),
                         LanguageManager.Instance.Translate("/general/time/at"),
                         IsFormat24H ? dateTime.ToString("HH:mm", CultureInfo.InvariantCulture) : dateTime.ToString("h:mm tt", CultureInfo.InvariantCulture).ToUpperInvariant());
            }

            return result;
        }
    #endregion
    }
}
