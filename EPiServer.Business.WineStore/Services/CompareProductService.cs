/*
 * A WCF service that keeps compare lists of catalog entries, one per meta class, and lets a caller
 * add, remove or check a product by its code. Each public call goes through ExecuteServiceCall,
 * which turns the code into an Entry and passes it to a lambda. The lambda then works on the
 * entry's numeric id and its meta class name through ICommonHelper. The parameterless constructor
 * uses private adapters that forward to the static Mediachase CommonHelper, CatalogContext and
 * MetaHelper. The four-argument constructor lets callers supply their own implementations instead.
 */
using System;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.MetaDataPlus.Configurator;
using Mediachase.MetaDataPlus;
using Mediachase.Commerce.Storage;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class CompareProductService : ICompareProductService
    {
        /// <summary>
        /// Maximum number of products in one meta class list. Adding is refused once the current
        /// count reaches this value, and the value is also formatted into the MaximumReached
        /// message.
        /// </summary>
        private const int Limit = 4;

        private ILanguageManager _languageManager;
        private ICommonHelper _commonHelper;
        private ICatalogContext _catalogContext;
        private IMetaHelper _metaHelper;

        public CompareProductService()
            : this(new DefaultLanguageManager(),
                   new PrivateCommonHelper(),
                   new PrivateCatalogContext(),
                   new PrivateMetaHelper())
        {
        }

        /// <summary>
        /// The dependencies are stored exactly as given, with no null checks, so a null one only
        /// fails when a call first uses it.
        /// </summary>
        public CompareProductService(ILanguageManager languageManager,
                                     ICommonHelper commonHelper,
                                     ICatalogContext catalogContext,
                                     IMetaHelper metaHelper)
        {
            _languageManager = languageManager;
            _commonHelper = commonHelper;
            _catalogContext = catalogContext;
            _metaHelper = metaHelper;
        }

        public ResultMessage AddToCompareList(string productCode)
        {
            // A product already in the list gets a success reply without the count being checked.
            // For example, with 4 entries of one meta class listed, a fifth entry gets
            // MaximumReached, but re-adding one of the four still succeeds.
            return ExecuteServiceCall(productCode, (entry) =>
            {
                if (!IsInCompareList(entry))
                {
                    if (GetCompareProductsAmount(entry) >= Limit)
                    {
                        return new ResultMessage { IsSuccess = false, Message = String.Format(
                            CultureInfo.InvariantCulture,
                            _languageManager.Translate("/WineStore/Service/MaximumReached"),
                            Limit
                        )};
                    }

                    AddToCompareList(entry);
                }

                return new ResultMessage { IsSuccess = true, Message = _languageManager.Translate("/WineStore/Service/SuccessfullyAdded") };
            });
        }

        public ResultMessage RemoveFromCompareList(string productCode)
        {
            // Removal reports success whenever the code resolves to an entry, whether or not that
            // entry was in the list. The int returned by the helper is not used.
            return ExecuteServiceCall(productCode, (entry) =>
            {
                RemoveFromCompareList(entry);
                return new ResultMessage { IsSuccess = true, Message = _languageManager.Translate("/WineStore/Service/SuccessfullyRemoved") };
            });
        }

        public ResultMessage IsInCompareList(string productCode)
        {
            // Membership is carried in IsSuccess with an empty message. An unknown code also gives
            // false, but with the NoSuchProduct message, which is how the two cases differ.
            return ExecuteServiceCall(productCode, (entry) => new ResultMessage { IsSuccess = IsInCompareList(entry), Message = string.Empty });
        }

        /// <summary>
        /// A null or empty code returns before any catalog lookup. The assignment inside the
        /// condition runs only after that check passes, so serviceBody is called only with a
        /// non-null entry.
        /// </summary>
        private ResultMessage ExecuteServiceCall(string productCode, Func<Entry, ResultMessage> serviceBody)
        {
            Entry entry;
            if (string.IsNullOrEmpty(productCode) || (entry = _catalogContext.GetCatalogEntry(productCode)) == null)
            {
                return new ResultMessage { IsSuccess = false, Message = _languageManager.Translate("/WineStore/Service/NoSuchProduct") };
            }

            return serviceBody(entry);
        }

        private void AddToCompareList(Entry entry)
        {
            // The id is formatted with the current culture, and the meta class name picks the
            // list. Products of different meta classes therefore go into separate lists.
            _commonHelper.SetCompareCookie(
                entry.CatalogEntryId.ToString(CultureInfo.CurrentCulture),
                GetMetaClassName(entry)
            );
        }

        private void RemoveFromCompareList(Entry entry)
        {
            _commonHelper.RemoveProductFromCookie(
                entry.CatalogEntryId.ToString(CultureInfo.CurrentCulture),
                GetMetaClassName(entry)
            );
        }

        private Boolean IsInCompareList(Entry entry)
        {
            // Checks the numeric CatalogEntryId against the id list the helper returns for this
            // entry's meta class.
            return _commonHelper.GetCompareProductsIds(GetMetaClassName(entry)).Contains(entry.CatalogEntryId);
        }

        private int GetCompareProductsAmount(Entry entry)
        {
            return _commonHelper.GetCompareProductsAmount(GetMetaClassName(entry));
        }

        private string GetMetaClassName(Entry entry)
        {
            // A meta class that does not load gives an empty name, so such entries are added,
            // removed and counted under the empty name.
            MetaClass metaClass = _metaHelper.LoadMetaClassCached(_catalogContext.MetadataContext, entry.MetaClassId);
            return metaClass == null ? string.Empty : metaClass.Name;
        }

        /// <summary>
        /// Default ICommonHelper: each method passes its arguments straight to the static
        /// Mediachase CommonHelper and returns that result.
        /// </summary>
        private class PrivateCommonHelper : ICommonHelper
        {
            public int SetCompareCookie(string productId, string metaClassName)
            {
                return Mediachase.Commerce.Website.CommonHelper.SetCompareCookie(productId, metaClassName);
            }

            public int RemoveProductFromCookie(string productId, string metaClassName)
            {
                return Mediachase.Commerce.Website.CommonHelper.RemoveProductFromCookie(productId, metaClassName);
            }

            public System.Collections.Generic.IList<int> GetCompareProductsIds(string metaClassName)
            {
                return Mediachase.Commerce.Website.CommonHelper.GetCompareProductsIds(metaClassName);
            }

            public int GetCompareProductsAmount(string metaClassName)
            {
                return Mediachase.Commerce.Website.CommonHelper.GetCompareProductsAmount(metaClassName);
            }
        }

        /// <summary>
        /// MetadataContext reads and writes the static CatalogContext.MetaDataContext, so setting
        /// it changes that shared value rather than a per-instance copy.
        /// </summary>
        private class PrivateCatalogContext : ICatalogContext
        {
            public Entry GetCatalogEntry(string code)
            {
                return Mediachase.Commerce.Catalog.CatalogContext.Current.GetCatalogEntry(code);
            }

            public MetaDataContext MetadataContext
            {
                get { return Mediachase.Commerce.Catalog.CatalogContext.MetaDataContext; }
                set { Mediachase.Commerce.Catalog.CatalogContext.MetaDataContext = value; }
            }
        }

        private class PrivateMetaHelper : IMetaHelper
        {
            public MetaClass LoadMetaClassCached(MetaDataContext context, int metaClassId)
            {
                return Mediachase.Commerce.Storage.MetaHelper.LoadMetaClassCached(context, metaClassId);
            }
        }
    }
}
