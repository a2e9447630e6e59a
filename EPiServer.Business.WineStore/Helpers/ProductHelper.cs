using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using EPiServer.Business.Commerce;
using EPiServer.Business.Commerce.Providers;
using EPiServer.Business.Commerce.Services;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Common;
using EPiServer.Common.Settings;
using EPiServer.Core;
using Mediachase.Commerce;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Dto;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Storage;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Website.Helpers;
using Mediachase.MetaDataPlus.Configurator;

namespace EPiServer.Business.WineStore.Helpers
{
  /// <summary>
  /// Contains property and methods used in product view
  /// </summary>
  public class ProductHelper
  {
    /// <summary>
    /// Check if / get meta field is used for compare.
    /// </summary>
    private const string IS_USED_FOR_COMPARE = "UseInComparing";

    #region Objects

    /// <summary>
    /// This function get a page from product
    /// </summary>
    private Func<CatalogEntryDto.CatalogEntryRow, string, PageData> _getProductViewPage;

    /// <summary>
    /// This function get parent page link from product page
    /// </summary>
    private Func<PageData, string> _getProductParentPageLink;

    /// <summary>
    /// Set by the parameterless constructor and the one taking the GUID delegates; the others
    /// leave it null, so GetProductGuid(string) works only on an instance built one of those ways.
    /// </summary>
    private Func<CatalogEntryDto.CatalogEntryRow, Guid> _getProductGuid;
    private Func<string, CatalogEntryDto> _getCatalogEntryDataObject;
    private Func<CommentEntityType, string, Guid, ProductCommentResult> _getCommentList;
    private Func<string, Guid> _getProductGuidByProductCode;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductHelper"/> class with the host's current contexts.
    /// </summary>
    public ProductHelper()
      : this(SiteContext.Current.CurrencyCode, FrameworkContext.Current.CurrentDateTime, DefaultSecurity.CurrentUser, CustomerContext.Current.CurrentContact == null ? null : CustomerContext.Current.CurrentContact.CustomerGroup)
    {
      _getProductViewPage = (entryRow, languageCode) => DataFactory.Instance.GetPage(new PageReference(MappedPPDB.Instance.LoadMapping("CatalogPageProvider", entryRow).Id, "CatalogPageProvider"), new LanguageSelector(languageCode));
      _getProductParentPageLink = GetProductParentPageLink;
      _getProductGuid = GetProductGuid;
      _getCatalogEntryDataObject = CatalogContext.Current.GetCatalogEntryDto;
      _getCommentList = new ProductComment().GetCommentList;
      _getProductGuidByProductCode = GetProductGuid;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductHelper"/> class.
    /// </summary>
    /// <param name="getProductViewPage">A delegate method to get a product view page.</param>
    /// <param name="getProductParentPageLink">A delegate method to get the product's parent page link.</param>
    /// <param name="getCatalogEntryDataObject">A delegate method to get the catalog entry data object.</param>
    public ProductHelper(Func<Mediachase.Commerce.Catalog.Dto.CatalogEntryDto.CatalogEntryRow, string, PageData> getProductViewPage, Func<EPiServer.Core.PageData, string> getProductParentPageLink, Func<string, CatalogEntryDto> getCatalogEntryDataObject)
    {
      // This constructor sets just the page and catalog delegates, so GetRegionPageLink is the
      // method it supports; the comment and price members stay unset.
      _getProductViewPage = getProductViewPage;
      _getProductParentPageLink = getProductParentPageLink;
      _getCatalogEntryDataObject = getCatalogEntryDataObject;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductHelper"/> class.
    /// </summary>
    /// <param name="getProductGuid">A delegate method to get the product's guid.</param>
    /// <param name="getCatalogEntryDataObject">A delegate method to get the catalog entry data object.</param>
    /// <param name="getCommentList">A delegate method to get the comment list.</param>
    /// <param name="getProductGuidByProductCode">A delegate method to get the product's guid by product code.</param>
    public ProductHelper(Func<CatalogEntryDto.CatalogEntryRow, Guid> getProductGuid, Func<string, CatalogEntryDto> getCatalogEntryDataObject, Func<CommentEntityType, string, Guid, ProductCommentResult> getCommentList, Func<string, Guid> getProductGuidByProductCode)
    {
      // This constructor serves the review and guid lookups; GetMainPrice needs the currency,
      // time, user and group from the pricing constructor.
      _getProductGuid = getProductGuid;
      _getCatalogEntryDataObject = getCatalogEntryDataObject;
      _getCommentList = getCommentList;
      _getProductGuidByProductCode = getProductGuidByProductCode;
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductHelper"/> class.
    /// </summary>
    /// <param name="currentCurrencyCode">The current currency code.</param>
    /// <param name="dateTimeNow">The date and time now.</param>
    /// <param name="currentUser">The current user.</param>
    /// <param name="currentCustomerGroup">The current customer group.</param>
    public ProductHelper(string currentCurrencyCode, DateTime dateTimeNow, EPiServer.Common.Security.IUser currentUser, string currentCustomerGroup)
    {
      // Pricing constructor: GetMainPrice reads all four values, and a null currency code or user
      // throws there once a sale price is examined.
      _currentCurrencyCode = currentCurrencyCode;
      _dateTimeNow = dateTimeNow;
      _currentUser = currentUser;
      _currentCustomerGroup = currentCustomerGroup;
    }

    private string _currentCurrencyCode;

    private string _currentCustomerGroup;

    private DateTime _dateTimeNow;

    private EPiServer.Common.Security.IUser _currentUser;

    #region Functions

    /// <summary>
    /// Get product id.
    /// </summary>
    /// <param name="productCode">Product code</param>
    /// <returns>Product id</returns>
    public virtual Guid GetProductGuid(string productCode)
    {
      var entryDto = _getCatalogEntryDataObject(productCode);

      // An unknown code, or a result with no entry rows, gives Guid.Empty instead of an index
      // error.
      if (entryDto == null || entryDto.CatalogEntry == null || entryDto.CatalogEntry.Count <= 0)
        return Guid.Empty;

      return _getProductGuid(entryDto.CatalogEntry[0]);
    }

    /// <summary>
    /// Get main price.
    /// </summary>
    /// <param name="entry">an entry</param>
    /// <returns>price</returns>
    public virtual Price GetMainPrice(Entry entry)
    {
      if (entry == null)
        return null;

      // display the price
      // Check if sale price is available, if available then check & update the sale price(based on CustomerGroupCode & Username).
      if (entry.SalePrices == null)
        return entry.ItemAttributes.ListPrice;

      // Sales for all customers are tried first; the cheapest active one in the current currency
      // wins even when a user or group sale is lower. Both bounds are exclusive, so a sale
      // starting exactly now is skipped.
      var salePrice = entry.SalePrices.SalePrice
          .Where(s => s.SaleType.Equals(SaleType.TypeKey.AllCustomers.ToString())
              && s.StartDate < _dateTimeNow
              && s.EndDate > _dateTimeNow
              && _currentCurrencyCode.Equals(s.UnitPrice.CurrencyCode))
          .OrderBy(s => s.UnitPrice.Amount).FirstOrDefault();

      if (salePrice != null)
      {
        return salePrice.UnitPrice;
      }
      else
      {
        // Only when no all-customer sale applies, sales whose code matches the user name or the
        // customer group are considered, again taking the lowest amount.
        salePrice = entry.SalePrices.SalePrice
            .Where(s => !s.SaleType.Equals(SaleType.TypeKey.AllCustomers.ToString())
                && s.StartDate < _dateTimeNow
                && s.EndDate > _dateTimeNow
                && _currentCurrencyCode.Equals(s.UnitPrice.CurrencyCode)
                && (s.SaleCode.Equals(_currentUser.UserName) || s.SaleCode.Equals(_currentCustomerGroup)))
            .OrderBy(s => s.UnitPrice.Amount).FirstOrDefault();

        if (salePrice != null)
        {
          return salePrice.UnitPrice;
        }
      }

      // With sale prices present but none matching, the list price is still the fallback.
      return entry.ItemAttributes.ListPrice;
    }

    /// <summary>
    /// Gets the guid of the page mapped to the entry row.
    /// It may be expensive on the first load.
    /// </summary>
    /// <param name="entryRow">The entry row.</param>
    /// <returns></returns>
    public virtual Guid GetProductGuid(CatalogEntryDto.CatalogEntryRow entryRow)
    {
      int pageId;
      Guid productPageId;

      // The mapping load and page fetch run under one static lock shared by all instances, so
      // concurrent first loads of a mapping run one at a time.
      lock (_lock)
      {
        pageId = EPiServer.Business.Commerce.Providers.MappedPPDB.Instance.LoadMapping("CatalogPageProvider", entryRow).Id;
        productPageId = EPiServer.DataFactory.Instance.GetPage(new PageReference(pageId, "CatalogPageProvider")).PageGuid;
      }

      return productPageId;
    }

    /// <summary>
    /// Gets the compare feature list.
    /// </summary>
    /// <param name="metaClass">The meta class.</param>
    /// <param name="productsToCompare">The products to compare.</param>
    /// <returns></returns>
    public virtual Collection<CompareFeature> GetCompareFeatureList(MetaClass metaClass, Entry[] productsToCompare)
    {
      Collection<CompareFeature> compareFeatureList = new Collection<CompareFeature>();

      if (metaClass != null && productsToCompare != null)
      {
        MetaFieldCollection metaFieldCollection = metaClass.UserMetaFields;

        if (metaFieldCollection != null && metaFieldCollection.Count > 0)
        {
          foreach (MetaField metaField in metaFieldCollection)
          {
            // Each user meta field adds at most one feature, in meta class field order, so columns
            // keep the same order across products.
            BuildCompareFeatureList(productsToCompare, compareFeatureList, metaField.Attributes[IS_USED_FOR_COMPARE], metaField.FriendlyName, metaField.Name);
          }
        }
      }

      return compareFeatureList;
    }

    /// <summary>
    /// Build a list that will be used to compare products.
    /// </summary>
    /// <param name="productsToCompare">List of products to compare.</param>
    /// <param name="compareFeatureList">List of CompareFeature.</param>
    /// <param name="useInComparingAttribute">UseInComparing attribute of meta field.</param>
    /// <param name="metaFieldFriendlyName">FriendlyName of meta field.</param>
    /// <param name="metaFieldName">Name of meta field.</param>
    private static void BuildCompareFeatureList(Entry[] productsToCompare, Collection<CompareFeature> compareFeatureList, string useInComparingAttribute, string metaFieldFriendlyName, string metaFieldName)
    {
      bool useInComparingFlag = false;

      if (productsToCompare == null)
        throw new ArgumentNullException("productsToCompare");

      // A field missing its flag, friendly name or system name is skipped silently.
      if (string.IsNullOrEmpty(useInComparingAttribute) || string.IsNullOrEmpty(metaFieldFriendlyName) || string.IsNullOrEmpty(metaFieldName))
        return;

      // Check if this meta field can be used to compare products
      if (!bool.TryParse(useInComparingAttribute, out useInComparingFlag))
        return;

      if (useInComparingFlag)
      {
        var currentCompareFeature = new CompareFeature();
        currentCompareFeature.Title = metaFieldFriendlyName;
        var attributeValueList = new Collection<string>();

        foreach (var product in productsToCompare)
        {
          // Products without a value for the field get an empty string, so every feature holds
          // exactly one value per product, in product order.
          var attributeValue = string.Empty;
          var itemAttribute = product.ItemAttributes[metaFieldName];
          if (itemAttribute != null && itemAttribute.Value != null && itemAttribute.Value.Length > 0)
            attributeValue = itemAttribute.Value[0];

          attributeValueList.Add(attributeValue);
        }

        // EqualValues is only set with two or more products whose values all match
        // case-insensitively; a single product never marks a feature equal.
        if (attributeValueList.Count > 1)
        {
          for (int i = 1; i < attributeValueList.Count; i++)
          {
            // Values are compared pairwise with the previous one; the first difference stops the
            // scan with EqualValues left false.
            if (string.Compare(attributeValueList[i - 1], attributeValueList[i], StringComparison.OrdinalIgnoreCase) != 0)
              break;

            if (i == attributeValueList.Count - 1)
            {
              currentCompareFeature.EqualValues = true;
            }
          }
        }

        // Clear keeps the collection instance and fills it with the values in product order.
        currentCompareFeature.Attributes.Clear();
        currentCompareFeature.Attributes.AddRange(attributeValueList);
        compareFeatureList.Add(currentCompareFeature);
      }
    }

    /// <summary>
    /// Gets the list of attributes.
    /// </summary>
    /// <param name="metaClass">The meta class.</param>
    /// <param name="product">The product.</param>
    /// <param name="attributesList">The attributes list.</param>
    /// <returns></returns>
    public virtual Collection<AttributeEntry> GetListOfAttributes(MetaClass metaClass, Entry product, Collection<AttributeEntry> attributesList)
    {
      // A null meta class or product returns the passed list unchanged, which may itself be null.
      if (metaClass != null && product != null)
      {
        MetaFieldCollection metaFieldCollection = metaClass.UserMetaFields;

        if (metaFieldCollection != null && metaFieldCollection.Count > 0)
        {
          foreach (MetaField metaField in metaFieldCollection)
          {
            // The same comparing flag decides which fields appear in the attribute list.
            BuildAttributesList(product, attributesList, metaField.Attributes[IS_USED_FOR_COMPARE], metaField.FriendlyName, metaField.Name, metaField.Description);
          }
        }
      }

      return attributesList;
    }

    /// <summary>
    /// Builds the attributes list.
    /// </summary>
    /// <param name="product">The product.</param>
    /// <param name="attributesList">List of attribute such as Photo, Review, Description</param>
    /// <param name="useInComparingAttribute">UseInComparing attribute of meta field. If it's True => we can use this attribute as well.</param>
    /// <param name="metaFieldFriendlyName">FriendlyName of meta field.</param>
    /// <param name="metaFieldName">Name of meta field.</param>
    /// <param name="metaFieldDescription">Description of meta field.</param>
    private static void BuildAttributesList(Entry product, Collection<AttributeEntry> attributesList, string useInComparingAttribute, string metaFieldFriendlyName, string metaFieldName, string metaFieldDescription)
    {
      AttributeEntry currentAttribute = new AttributeEntry();

      if (product == null)
        throw new ArgumentNullException("product");

      // Unlike the compare list, a missing flag is not checked first; TryParse fails on null and
      // returns.
      if (string.IsNullOrEmpty(metaFieldFriendlyName) || string.IsNullOrEmpty(metaFieldName))
        return;

      // Check if this meta field can be added to a list to use it later in the product view
      bool addFlag = false;
      if (!bool.TryParse(useInComparingAttribute, out addFlag))
        return;

      // The display name field is left out since the name is already shown elsewhere on the
      // product view.
      if (metaFieldFriendlyName.Equals("Display Name", StringComparison.OrdinalIgnoreCase))
        return;

      if (addFlag)
      {
        currentAttribute.Title = metaFieldFriendlyName;
        var attributevalue = string.Empty;
        var itemAttribute = product.ItemAttributes[metaFieldName];
        if (itemAttribute != null && itemAttribute.Value != null && itemAttribute.Value.Length > 0)
          attributevalue = itemAttribute.Value[0];

        currentAttribute.Value = attributevalue;
        currentAttribute.Description = metaFieldDescription;
        attributesList.Add(currentAttribute);
      }
    }

    /// <summary>
    /// Returns metaclass name. (need it to compare product features)
    /// </summary>
    /// <returns></returns>
    public virtual string GetMetaClassName(string currentMetaClassName, string metaClassNameInQueryString, Func<string, Entries> getCompareProducts, Func<string[]> getCompareMetaClasses)
    {
      if (getCompareProducts == null)
        throw new ArgumentNullException("getCompareProducts");

      if (getCompareMetaClasses == null)
        throw new ArgumentNullException("getCompareMetaClasses");

      // The supplied class name takes priority over the query string value; it is kept if the
      // product lookup returns any entry array, even an empty one.
      var result = currentMetaClassName;
      if (string.IsNullOrEmpty(result))
        result = metaClassNameInQueryString;

      if (!string.IsNullOrEmpty(result))
      {
        Entries entries = getCompareProducts(result);
        if (entries.Entry != null)
          return result;
      }

      // Otherwise the first comparable meta class with at least one product is used; if none has
      // products, the earlier name, possibly null or empty, is returned.
      string[] metaClasses = getCompareMetaClasses();
      if (metaClasses != null)
      {
        foreach (string metaClass in metaClasses)
        {
          var entryArray = getCompareProducts(metaClass).Entry;
          if (entryArray != null && entryArray.Length > 0)
          {
            result = metaClass;
            break;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Gets the product description.
    /// </summary>
    /// <param name="entry">The entry.</param>
    /// <param name="numberOfChar">The number of char.</param>
    /// <returns></returns>
    public virtual string GetProductDescription(Entry entry, int numberOfChar)
    {
      if (entry == null)
        throw new ArgumentNullException("entry");

      string description = Convert.ToString(entry.ItemAttributes["Description"], CultureInfo.InvariantCulture).StripHtmlTagsButSkipBRTag();

      // Zero or a negative length means the full stripped description.
      if (numberOfChar <= 0)
        return description;

      return description.StripPreviewText(numberOfChar);
    }

    /// <summary>
    /// Gets the quantities for the drop down list.
    /// </summary>
    /// <param name="entry">The entry.</param>
    /// <param name="cartHelper">The cart helper.</param>
    /// <returns></returns>
    public virtual IEnumerable<int> GetQuantities(Entry entry, CartHelper cartHelper)
    {
      if (entry == null)
        throw new ArgumentNullException("entry");

      if (cartHelper == null)
        throw new ArgumentNullException("cartHelper");

      var quantities = new List<int>();

      // Fill drop down list
      var startQuantity = (int)entry.ItemAttributes.MinQuantity;
      var endQuantity = CalculateMaximumQuantity(entry, cartHelper);
      // Yields MinQuantity through the remaining maximum; when the cart already holds the maximum
      // or more, the list is empty.
      for (int i = startQuantity; i <= endQuantity; i++)
      {
        quantities.Add(i);
      }

      return quantities;
    }

    /// <summary>
    /// Calculate the max quantity
    /// </summary>
    /// <param name="entry">The entry.</param>
    /// <param name="cartHelper">The cart helper.</param>
    /// <returns></returns>
    public virtual int CalculateMaximumQuantity(Entry entry, CartHelper cartHelper)
    {
      if (entry == null)
        throw new ArgumentNullException("entry");

      if (cartHelper == null)
        throw new ArgumentNullException("cartHelper");

      // Calculate the max quantity of a product based on number of selected products in the cart if it exists.
      var existedLineItem = cartHelper.LineItems.FirstOrDefault(x => x.CatalogEntryId == entry.ID);
      // Example: MaxQuantity 12 with 5 already in the cart gives 7. Fractional quantities are
      // truncated, and the result can be negative.
      var endQuantity = (int)entry.ItemAttributes.MaxQuantity;
      if (existedLineItem != null)
        endQuantity = endQuantity - (int)existedLineItem.Quantity;

      return endQuantity;
    }

    /// <summary>
    /// Gets the number of review.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    /// <returns></returns>
    public virtual int GetNumberOfReview(string productCode)
    {
      var entryDto = _getCatalogEntryDataObject(productCode);

      if (entryDto == null || entryDto.CatalogEntry == null || entryDto.CatalogEntry.Count == 0)
        return 0;

      // The comment list is keyed by the catalog entry id as a string plus the product page guid;
      // only approved comments count.
      var productComments = _getCommentList(default(CommentEntityType), entryDto.CatalogEntry[0].CatalogEntryId.ToString(CultureInfo.CurrentCulture), _getProductGuidByProductCode(productCode));
      return productComments.Items.Count(c => c.Status == EntityStatus.Approved);
    }

    /// <summary>
    /// Gets the product region.
    /// </summary>
    /// <param name="entry">The entry.</param>
    /// <returns></returns>
    public virtual CatalogNode GetRegion(Entry entry)
    {
      if (entry == null || entry.Nodes == null)
        return null;

      // Returns the first attached node whose meta class is named Region, ignoring case, in node
      // order.
      foreach (var node in entry.Nodes.CatalogNode)
      {
        var catalogNodeDto = CatalogContext.Current.GetCatalogNodeDto(node.CatalogNodeId).CatalogNode;

        for (int i = 0; i < catalogNodeDto.Count; i++)
        {
          if (catalogNodeDto[i] != null)
          {
            MetaClass metaClass = MetaHelper.LoadMetaClassCached(CatalogContext.MetaDataContext, catalogNodeDto[i].MetaClassId);
            if (metaClass.Name.Equals("Region", StringComparison.OrdinalIgnoreCase))
              return node;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Gets the region id.
    /// </summary>
    /// <param name="catalogEntryId">The catalog entry id.</param>
    /// <returns></returns>
    public virtual int GetRegionId(int catalogEntryId)
    {
      var entry = CatalogContext.Current.GetCatalogEntry(catalogEntryId, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Nodes));
      var region = GetRegion(entry);
      if (region != null)
        return region.CatalogNodeId;

      return 0;
    }

    /// <summary>
    /// Gets the product's region
    /// </summary>
    /// <param name="productCode">The product code.</param>
    /// <returns></returns>
    public virtual CatalogNode GetRegion(string productCode)
    {
      var entry = CatalogContext.Current.GetCatalogEntry(productCode, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Nodes));
      return GetRegion(entry);
    }

    /// <summary>
    /// Gets the region id.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    /// <returns></returns>
    public virtual int GetRegionId(string productCode)
    {
      var region = GetRegion(productCode);
      if (region != null)
        return region.CatalogNodeId;

      return 0;
    }

    /// <summary>
    /// Gets the region page link.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    /// <returns></returns>
    public virtual string GetRegionPageLink(string productCode, string languageCode)
    {
      if (string.IsNullOrEmpty(productCode))
        return null;

      // Uses the first catalog entry row, or null when there is none, to find the variant page and
      // then its parent page link.
      var entryDto = _getCatalogEntryDataObject(productCode);
      if (entryDto == null)
        return null;

      var variantPageData = _getProductViewPage(entryDto.CatalogEntry.FirstOrDefault(), languageCode);
      return _getProductParentPageLink(variantPageData);
    }

    /// <summary>
    /// Gets the display name of the region.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    /// <returns></returns>
    public virtual string GetRegionDisplayName(string productCode)
    {
      // The node display name is HTML-encoded before return for direct output in markup.
      return StoreHelper.GetNodeDisplayName(GetRegion(productCode)).ToHtmlEncoded();
    }

    #region Delegates

    /// <summary>
    /// Get parent page via variant page.
    /// </summary>
    /// <param name="pageData">Variant page.</param>
    /// <returns>Product page link.</returns>
    private static string GetProductParentPageLink(PageData pageData)
    {
      return BreadcrumbsFactory.GetParentPage(pageData).PageLink.GetFriendlyPageLink();
    }

    /// <summary>
    /// Static so the page mapping lock covers every ProductHelper instance in the process.
    /// </summary>
    private static readonly object _lock = new object();
    #endregion

    #endregion
  }
}
