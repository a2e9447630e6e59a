/*
 * Looks up a catalog entry by product code and returns up to a requested number of its associated
 * entries, each turned into an item by a subclass. The parameterless constructor wires in the
 * catalog context lookup, the default store helper, the language manager, the rating helper and
 * the URL resolver, while the other constructor lets callers supply their own.
 * GetAssociatedProducts validates its input, loads the entry with association data, and picks the
 * first association group whose name equals the subclass's AssociationFilter. It then maps each
 * available entry in that group through GetAssociationItem. Failures come back as a result with
 * IsSuccess false and a translated message, not as exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.Services;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Catalog.Managers;

namespace EPiServer.Business.WineStore.Controllers
{
    public abstract class AssociationController
    {
        #region Fields

        protected const int DescriptionLengthLimit = 200;

        protected EPiServer.Business.WineStore.Services.IStoreHelper StoreHelper { get; set; }
        protected EPiServer.Business.WineStore.Helpers.RatingHelper RatingHelper { get; set; }
        private System.Func<string, CatalogEntryResponseGroup, Entry> _getCatalogEntry;

        private EPiServer.Business.WineStore.Services.ILanguageManager _languageManager;
        private System.Func<string, string> _resolveUrlBySettings; 
        #endregion

        #region Constructors

        protected AssociationController()
            : this(Mediachase.Commerce.Catalog.CatalogContext.Current.GetCatalogEntry, new DefaultStoreHelper(), new DefaultLanguageManager(), new Helpers.RatingHelper(), UriSupport.ResolveUrlBySettings)
        {
        }

        /// <summary>
        /// Stores each dependency as given, with no null checks, so a null delegate or helper fails
        /// only when it is first used.
        /// </summary>
        protected AssociationController(System.Func<string, CatalogEntryResponseGroup, Entry> getCatalogEntry, IStoreHelper storeHelper, ILanguageManager languageManager, Helpers.RatingHelper ratingHelper, System.Func<string, string> resolveUrlBySettings)
        {
            _getCatalogEntry = getCatalogEntry;
            StoreHelper = storeHelper;
            _languageManager = languageManager;
            RatingHelper = ratingHelper;
            _resolveUrlBySettings = resolveUrlBySettings;
        }
        #endregion

        /// <summary>
        /// Gets a friendly link.
        /// </summary>
        /// <param name="originalLink">The original link.</param>
        /// <returns></returns>
        protected string GetFriendlyLink(string originalLink)
        {
            return _resolveUrlBySettings.Invoke(originalLink);
        }

        #region Abstract methods


        /// <summary>
        /// Gets the name of the filter.
        /// </summary>
        /// <value>
        /// The name of the filter.
        /// </value>
        public abstract string AssociationFilter { get; }

        /// <summary>
        /// Gets the associated product.
        /// </summary>
        /// <param name="association">The association.</param>
        /// <returns></returns>
        public abstract AssociationItem GetAssociationItem(EntryAssociation association);

        #endregion

        #region Public methods

        public AssociationResult GetAssociatedProducts(string productCode, int maxNumberItemsToShow)
        {
            // Starts as a failure so that every early return below reports IsSuccess false; only a
            // matching association group sets it to true.
            AssociationResult result = new AssociationResult() { IsSuccess = false };

            if (string.IsNullOrEmpty(productCode))
            {
                result.Message = _languageManager.Translate("/WineStore/Service/NoProductCode");
                return result;
            }

            // Accepts 1 to 100 inclusive; for example, 0 or 101 returns a message formatted with
            // the parameter name and the bounds 1 and 100.
            if (maxNumberItemsToShow <= 0 || maxNumberItemsToShow > 100)
            {
                result.Message = string.Format(System.Globalization.CultureInfo.InvariantCulture, _languageManager.Translate("/WineStore/Service/ArgumentOutOfRange"), "maxNumberItemsToShow", 1, 100);
                return result;
            }

            // Requests only the Associations response group, so the loaded entry carries its
            // association data.
            Entry ent = _getCatalogEntry.Invoke(productCode, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Associations));
            if (ent == null)
            {
                result.Message = _languageManager.Translate("/WineStore/Service/NoProductFound");
                return result;
            }

            if (ent.Associations != null)
            {
                foreach (var association in ent.Associations)
                {
                    // The name comparison is ordinal and case-sensitive, and only the first
                    // matching group is used, even if later groups share that name.
                    if (association.EntryAssociations != null && association.Name.Equals(AssociationFilter) && association.EntryAssociations.Association.Length > 0)
                    {
                        // Unavailable entries are dropped before sorting and limiting, so Take
                        // counts only available ones; for example, five associations with two
                        // unavailable and a limit of 4 yield the three available entries in
                        // SortOrder.
                        var entryAssociations = association.EntryAssociations.Association.Where(e => e.Entry.IsAvailable()).OrderBy(e => e.SortOrder).Take(maxNumberItemsToShow);
                        result.IsSuccess = true;
                        // The projection is deferred, so GetAssociationItem runs when the caller
                        // enumerates Items, not here.
                        result.Items = entryAssociations.Select(GetAssociationItem);
                        return result;
                    }
                }
            }

            // An entry without a matching group still returns IsSuccess false, but with an empty
            // item list and no message.
            result.Items = new List<AssociationItem>();
            return result;
        }

        #endregion
    }
}
