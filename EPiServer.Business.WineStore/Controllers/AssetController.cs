using EPiServer.Business.WineStore.Objects;
using Mediachase.BusinessFoundation.Data;
using Mediachase.Commerce.Assets;
using Mediachase.Commerce.Catalog;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Configuration;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;

namespace EPiServer.Business.WineStore.Controllers
{
    /// <summary>
    /// Resolves a catalogue entry's picture and file paths by asset group, keeping only "file"
    /// assets whose names end in a supported extension, and falls back to the configured default
    /// picture when nothing matches.
    /// </summary>
    public class AssetController
    {
        /// <summary>
        /// Support m3.1 4.x asset group smail and medium 
        /// </summary>
        private const string SmallGroup = "small";
        private const string MediumGroup = "medium";
        /// <summary>
        /// Cached collection of supported asset file extensions
        /// </summary>
        private static ReadOnlyCollection<string> _supportedAssetFileExtension;
        /// <summary>
        /// The external group name
        /// </summary>
        private const string ExternalGroup = "video";
        /// <summary>
        /// The default group name
        /// </summary>
        private const string DefaultGroup = "default";
        /// <summary>
        /// The file
        /// </summary>
        private const string File = "file";

        /// <summary>
        /// The item assets
        /// </summary>
        private readonly ItemAsset[] _itemAssets;

        /// <summary>
        /// Gets a collection of supported file extension.
        /// </summary>
        /// <value>
        ///     Ex: [".jpg", ".png"].
        /// </value>
        public static ReadOnlyCollection<string> SupportedAssetFileExtension
        {
            get
            {
                // The list is built once per process and kept in a static field, so later changes
                // to the app setting are not seen until restart. Two threads may both build it on
                // first use; each builds the same list, so the last write wins harmlessly.
                if (_supportedAssetFileExtension == null)
                {
                    string val = ConfigurationManager.AppSettings["SupportedAssetFileExtension"];
                    // A missing or empty setting gives ".jpg" and ".png". A setting like
                    // ".jpg|.gif||.png" gives three entries, because empty pieces are dropped.
                    if (string.IsNullOrEmpty(val))
                    {
                        _supportedAssetFileExtension = new ReadOnlyCollection<string>(new[] { ".jpg", ".png" });
                    }
                    else
                    {
                        _supportedAssetFileExtension = new ReadOnlyCollection<string>(val.Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries));
                    }
                }
                return _supportedAssetFileExtension;
            }
        }

        public AssetController(int entryId)
            : this(CatalogContext.Current.GetCatalogEntry(entryId,
                    new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Assets))) { }

        public AssetController(string entryCode)
            : this(CatalogContext.Current.GetCatalogEntry(entryCode,
                    new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Assets))) { }

        public AssetController(Entry entry)
        {
            // A null entry leaves no assets, so every lookup returns an empty list or the default
            // picture.
            if (entry == null)
            {
                return;
            }
            // An entry loaded without the Assets response group has null Assets, so the entry is
            // loaded again by ID with assets included.
            if (entry.Assets == null)
            {
                _itemAssets = CatalogContext.Current.GetCatalogEntry(entry.ID,
                new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Assets)).Assets;
            }
            else
            {
                _itemAssets = entry.Assets;
            }
        }

        public AssetController(ItemAsset[] itemAssets)
        {
            _itemAssets = itemAssets;
        }

        /// <summary>
        /// Gets a full path collection of images (found in the <see cref="_itemAssets"/>). These images match the passed
        /// in <see cref="groupName"/> and have are of the supported extension.
        /// </summary>
        /// <param name="assetGroup">An AssetGroup enumeration.</param>
        /// <returns></returns>
        public virtual IEnumerable<string> GetAllFullPath(AssetGroup assetGroup)
        {
            return GetAllFullPath(GetConfigurationValue(assetGroup));
        }

        /// <summary>
        /// Gets a full path collection of images (found in the <see cref="_itemAssets"/>). These images match the passed
        /// in <see cref="groupName"/> and have are of the supported extension.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public virtual IEnumerable<string> GetAllFullPath(string groupName)
        {
            // An empty list is returned here so that the asset store is never queried for an entry
            // without assets.
            if (_itemAssets == null || _itemAssets.Length == 0)
            {
                return new List<string>();
            }


            var allAssetElements = GetAllAssetElement(groupName);
            return allAssetElements.Select(assetElement => GetAssetPath(assetElement));
        }


        /// <summary>
        /// Gets all asset element.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        private List<FolderElementEntity> GetAllAssetElement(string groupName)
        {

            // Both group and type are compared ignoring case, so "Small" and "small" count as one
            // group. Assets with a null type or group are skipped, not thrown on.
            var assets =
                    _itemAssets.Where(
                            i =>
                                    i.AssetType != null && i.GroupName != null && i.AssetType.Equals(File, System.StringComparison.OrdinalIgnoreCase)
                                    &&
                                    i.GroupName.Equals(groupName, System.StringComparison.OrdinalIgnoreCase));
            var assetKeys = assets.Select(ia => ia.AssetKey).ToArray();

            // All keys go into one "In" filter, so the store is read once per group rather than
            // once per asset.
            var assetKeysFilter = new FilterElement { Source = "PrimaryKeyId", Type = FilterElementType.In, Value = assetKeys };

            var collection = EntityManager.List<FolderElementEntity>("FolderElement", assetKeysFilter);
            // Extension matching is a case-insensitive suffix test on the stored name, so
            // "photo.JPG" passes for ".jpg".
            var allAssets =
                    collection.Where(
                            asset =>
                                    SupportedAssetFileExtension.Where(
                                            @extension =>
                                                    asset.Name.EndsWith(@extension, System.StringComparison.OrdinalIgnoreCase)).Count() > 0);

            // Items come back from the store in its own order, so they are sorted by the catalogue
            // SortOrder. Items with no matching catalogue asset sort as 0.
            return allAssets.OrderBy(e =>
            {
                var asset = _itemAssets.FirstOrDefault(i => i.AssetKey == e.PrimaryKeyId.ToString());
                if (asset == null)
                {
                    return 0;
                }
                return asset.SortOrder;
            }).ToList();
        }



        /// <summary>
        /// Gets a full path of an image (found in the <see cref="_itemAssets"/>). This image matchs the passed
        /// in <see cref="groupName"/> and is of the supported extension.
        /// </summary>
        /// <param name="assetGroup">An AssetGroup enumeration.</param>
        /// <param name="randomDisplay">if set to <c>true</c> [random display].</param>
        /// <returns></returns>
        public virtual string GetFullPath(AssetGroup assetGroup, bool randomDisplay = false)
        {
            return GetFullPath(GetConfigurationValue(assetGroup), randomDisplay);
        }

        /// <summary>
        /// Gets a full path of an image (found in the <see cref="_itemAssets"/>). This image matchs the passed
        /// in <see cref="groupName"/> and is of the supported extension.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="randomDisplay">if set to <c>true</c> [random display].</param>
        /// <returns></returns>
        public virtual string GetFullPath(string groupName, bool randomDisplay = false)
        {
            var asset = GetAssetFolderElementEntity(groupName, randomDisplay);
            if (asset == null)
            {
                return GetDefaultImagePath;
            }
            return GetAssetPath(asset);
        }

        /// <summary>
        /// Element URLs are app-relative, hence the "~" prefix. A null element gives the default
        /// picture, so callers always get a path.
        /// </summary>
        public static string GetAssetPath(FolderElementEntity element)
        {
            if (element == null)
            {
                return GetDefaultImagePath;
            }
            return "~" + element.GetUrl();
        }

        /// <summary>
        /// Gets a <see cref="FolderElementEntity"/> from an item's asset base on a specific group name and optionally chose a 
        /// random image base on a group of image
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="randomDisplay">if set to <c>true</c> [random display].</param>
        /// <returns></returns>
        private FolderElementEntity GetAssetFolderElementEntity(string groupName, bool randomDisplay = false)
        {
            // With no supported extensions nothing could match, so the store query is skipped.
            if (SupportedAssetFileExtension == null || SupportedAssetFileExtension.Count() <= 0)
            {
                return null;
            }
            if (_itemAssets == null || _itemAssets.Length == 0)
            {
                return null;
            }

            var allAssets = GetAllAssetElement(groupName);
            if (allAssets.Count == 0)
            {
                return null;
            }
            int someRandomIndex = 0;
            if (randomDisplay)
            {
                // The seed comes from the clock, so two calls in the same tick pick the same
                // index. Next(n) returns 0 to n-1, so the index is always in range because the
                // list is not empty.
                someRandomIndex = new System.Random((int)System.DateTime.Now.Ticks).Next(allAssets.Count);
            }
            // Without random display the first item in sort order is returned.
            return allAssets[someRandomIndex];
        }

        /// <summary>
        /// Gets user configuration setting.
        /// </summary>
        /// <param name="assetGroup">An AssetGroup enumeration.</param>
        /// <returns></returns>
        public static string GetConfigurationValue(AssetGroup assetGroup)
        {
            // An app setting named after the enum value, for example "SmallAssetGroup", overrides
            // the built-in group name for that value.
            string userSetting = ConfigurationManager.AppSettings[assetGroup.ToString()];
            if (!string.IsNullOrEmpty(userSetting))
            {
                return userSetting;
            }
            switch (assetGroup)
            {
                case AssetGroup.SmallAssetGroup:
                    return SmallGroup;
                case AssetGroup.MediumAssetGroup:
                    return MediumGroup;
                case AssetGroup.ExternalResourceAssetGroup:
                    return ExternalGroup;
                default:
                    return DefaultGroup;
            }
        }

        /// <summary>
        /// Gets the default image path.
        /// </summary>
        public static string GetDefaultImagePath
        {
            get
            {
                // get default product image 
                var defaultProductImage = ConfigurationManager.AppSettings["WSProductDefaultImage"];
                // The setting may be missing. What a null value resolves to depends on UriSupport.
                return UriSupport.ResolveUrlBySettings(defaultProductImage);
            }
        }
    }
}
