// Stand-in for the commerce host library (Mediachase.Commerce.Catalog): the catalog's data, read from App_Data/Catalog.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Mediachase.Commerce.Catalog
{
    /// <summary>
    /// The catalog data of the site: currencies, meta classes, asset files, catalogs,
    /// nodes and entries. Loaded from App_Data/Catalog.xml and loaded again when the file changes.
    /// </summary>
    internal sealed class CatalogStore
    {
        private const string RelativePath = "App_Data/Catalog.xml";
        private static readonly object Sync = new object();
        private static CatalogStore _current;
        private static DateTime _loadedWriteTime;

        public List<CurrencyRecord> Currencies { get; } = new List<CurrencyRecord>();
        public List<CurrencyRateRecord> CurrencyRates { get; } = new List<CurrencyRateRecord>();
        public Dictionary<int, string> TaxCategories { get; } = new Dictionary<int, string>();
        public List<MetaClassRecord> MetaClasses { get; } = new List<MetaClassRecord>();
        public List<FolderElementRecord> FolderElements { get; } = new List<FolderElementRecord>();
        public List<CatalogRecord> Catalogs { get; } = new List<CatalogRecord>();
        public List<NodeRecord> Nodes { get; } = new List<NodeRecord>();
        public List<EntryRecord> Entries { get; } = new List<EntryRecord>();

        /// <summary>
        /// In this stub the catalog data comes from an XML file under App_Data and is read again
        /// whenever the file's write time changes, unlike Mediachase Commerce, which keeps its
        /// catalogs in its SQL Server database.
        /// </summary>
        public static CatalogStore Current
        {
            get
            {
                var path = HostState.MapPath(RelativePath);
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException("The catalog data file is missing.", path);
                }
                var writeTime = File.GetLastWriteTimeUtc(path);
                lock (Sync)
                {
                    if (_current == null || writeTime != _loadedWriteTime)
                    {
                        _current = Load(path);
                        _loadedWriteTime = writeTime;
                    }
                    return _current;
                }
            }
        }

        public EntryRecord FindEntry(string code) =>
            code == null ? null : Entries.FirstOrDefault(e => string.Equals(e.Code, code, StringComparison.OrdinalIgnoreCase));

        public EntryRecord FindEntry(int id) => Entries.FirstOrDefault(e => e.Id == id);

        public NodeRecord FindNode(string code) =>
            code == null ? null : Nodes.FirstOrDefault(n => string.Equals(n.Code, code, StringComparison.OrdinalIgnoreCase));

        public NodeRecord FindNode(int id) => Nodes.FirstOrDefault(n => n.Id == id);

        public MetaClassRecord FindMetaClass(int id) => MetaClasses.FirstOrDefault(m => m.Id == id);

        public MetaClassRecord FindMetaClass(string name) =>
            name == null ? null : MetaClasses.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));

        public CatalogRecord FindCatalog(int id) => Catalogs.FirstOrDefault(c => c.Id == id);

        /// <summary>The site's default currency: that of its first catalog.</summary>
        public string DefaultCurrency(Guid siteId)
        {
            var catalog = Catalogs.FirstOrDefault(c => c.SiteId == siteId) ?? Catalogs.FirstOrDefault();
            return catalog == null ? null : catalog.DefaultCurrency;
        }

        /// <summary>The rate of one unit of <paramref name="from"/> in <paramref name="to"/>: direct, reversed or through a third currency; null if none.</summary>
        public decimal? Rate(string from, string to)
        {
            if (string.Equals(from, to, StringComparison.OrdinalIgnoreCase)) return 1m;
            var direct = DirectRate(from, to);
            if (direct != null) return direct;
            foreach (var currency in Currencies)
            {
                var first = DirectRate(from, currency.Code);
                var second = DirectRate(currency.Code, to);
                if (first != null && second != null) return first * second;
            }
            return null;
        }

        private decimal? DirectRate(string from, string to)
        {
            foreach (var rate in CurrencyRates)
            {
                if (string.Equals(rate.From, from, StringComparison.OrdinalIgnoreCase) && string.Equals(rate.To, to, StringComparison.OrdinalIgnoreCase)) return rate.Rate;
                if (string.Equals(rate.To, from, StringComparison.OrdinalIgnoreCase) && string.Equals(rate.From, to, StringComparison.OrdinalIgnoreCase) && rate.Rate != 0) return 1m / rate.Rate;
            }
            return null;
        }

        private static CatalogStore Load(string path)
        {
            var root = XDocument.Load(path).Root;
            var store = new CatalogStore();

            foreach (var e in root.Elements("Currency"))
                store.Currencies.Add(new CurrencyRecord { Code = Text(e, "Code"), Name = Text(e, "Name") });
            foreach (var e in root.Elements("CurrencyRate"))
                store.CurrencyRates.Add(new CurrencyRateRecord { From = Text(e, "From"), To = Text(e, "To"), Rate = Decimal(e, "Rate") });
            foreach (var e in root.Elements("TaxCategory"))
                store.TaxCategories[Int(e, "Id")] = Text(e, "Name");
            foreach (var e in root.Elements("MetaClass"))
            {
                var metaClass = new MetaClassRecord { Id = Int(e, "Id"), Name = Text(e, "Name"), FriendlyName = Text(e, "FriendlyName") };
                foreach (var f in e.Elements("Field"))
                {
                    metaClass.Fields.Add(new MetaFieldRecord
                    {
                        Name = Text(f, "Name"),
                        FriendlyName = Text(f, "FriendlyName"),
                        Description = Text(f, "Description"),
                        UseInComparing = Text(f, "UseInComparing")
                    });
                }
                store.MetaClasses.Add(metaClass);
            }
            foreach (var e in root.Elements("FolderElement"))
                store.FolderElements.Add(new FolderElementRecord { Id = new Guid(Text(e, "Id")), Name = Text(e, "Name"), Url = Text(e, "Url") });

            foreach (var c in root.Elements("Catalog"))
            {
                var catalog = new CatalogRecord
                {
                    Id = Int(c, "Id"),
                    Name = Text(c, "Name"),
                    SiteId = new Guid(Text(c, "SiteId")),
                    DefaultCurrency = Text(c, "DefaultCurrency"),
                    IsActive = Bool(c, "IsActive"),
                    StartDate = Date(c, "StartDate"),
                    EndDate = Date(c, "EndDate")
                };
                store.Catalogs.Add(catalog);
                foreach (var n in c.Elements("Node")) LoadNode(store, catalog, n, 0);
                foreach (var e in c.Elements("Entry")) store.Entries.Add(LoadEntry(store, catalog, e));
            }
            return store;
        }

        private static void LoadNode(CatalogStore store, CatalogRecord catalog, XElement e, int parentId)
        {
            var node = new NodeRecord
            {
                Id = Int(e, "Id"),
                CatalogId = catalog.Id,
                ParentNodeId = parentId,
                Code = Text(e, "Code"),
                Name = Text(e, "Name"),
                MetaClassId = MetaClassId(store, e),
                IsActive = Bool(e, "IsActive", true)
            };
            node.Meta.AddRange(e.Elements("Meta").Select(m => new KeyValuePair<string, string>(Text(m, "Name"), Text(m, "Value"))));
            node.Images.AddRange(e.Elements("Image").Select(i => new ImageRecord { Url = Text(i, "Url"), ThumbnailUrl = Text(i, "ThumbnailUrl") }));
            store.Nodes.Add(node);
            foreach (var child in e.Elements("Node")) LoadNode(store, catalog, child, node.Id);
        }

        private static EntryRecord LoadEntry(CatalogStore store, CatalogRecord catalog, XElement e)
        {
            var entry = new EntryRecord
            {
                Id = Int(e, "Id"),
                CatalogId = catalog.Id,
                Code = Text(e, "Code"),
                Name = Text(e, "Name"),
                EntryType = Text(e, "Type"),
                MetaClassId = MetaClassId(store, e),
                TemplateName = Text(e, "Template"),
                IsActive = Bool(e, "IsActive", true),
                StartDate = Date(e, "StartDate"),
                EndDate = Date(e, "EndDate")
            };
            entry.Meta.AddRange(e.Elements("Meta").Select(m => new KeyValuePair<string, string>(Text(m, "Name"), Text(m, "Value"))));
            var price = e.Element("Price");
            if (price != null)
            {
                entry.Variation = new VariationRecord
                {
                    ListPrice = Decimal(price, "ListPrice"),
                    Currency = Text(price, "Currency") ?? catalog.DefaultCurrency,
                    TaxCategoryId = Int(price, "TaxCategoryId"),
                    MinQuantity = Decimal(price, "MinQuantity"),
                    MaxQuantity = Decimal(price, "MaxQuantity")
                };
            }
            foreach (var s in e.Elements("SalePrice"))
            {
                entry.SalePrices.Add(new SalePriceRecord
                {
                    SaleType = Text(s, "Type"),
                    SaleCode = Text(s, "Code") ?? string.Empty,
                    UnitPrice = Decimal(s, "UnitPrice"),
                    Currency = Text(s, "Currency") ?? catalog.DefaultCurrency,
                    MinQuantity = Decimal(s, "MinQuantity"),
                    StartDate = Date(s, "StartDate"),
                    EndDate = Date(s, "EndDate")
                });
            }
            var inventory = e.Element("Inventory");
            if (inventory != null)
            {
                entry.Inventory = new InventoryRecord
                {
                    InStock = Decimal(inventory, "InStock"),
                    Reserved = Decimal(inventory, "Reserved"),
                    AllowBackorder = Bool(inventory, "AllowBackorder")
                };
            }
            entry.NodeCodes.AddRange(e.Elements("NodeRef").Select(n => Text(n, "Code")));
            entry.Associations.AddRange(e.Elements("Association").Select(a => new AssociationRecord { Name = Text(a, "Name"), EntryCode = Text(a, "Entry"), SortOrder = Int(a, "SortOrder") }));
            entry.Assets.AddRange(e.Elements("Asset").Select(a => new AssetRecord { Key = new Guid(Text(a, "Key")).ToString(), GroupName = Text(a, "Group"), AssetType = Text(a, "Type"), SortOrder = Int(a, "SortOrder") }));
            entry.BundleItems.AddRange(e.Elements("BundleItem").Select(b => new BundleItemRecord { EntryCode = Text(b, "Entry"), Quantity = Decimal(b, "Quantity") }));
            foreach (var s in e.Elements("Seo"))
            {
                entry.Seo.Add(new SeoRecord
                {
                    LanguageCode = Text(s, "Language"),
                    Uri = Text(s, "Uri") ?? string.Empty,
                    Title = Text(s, "Title") ?? string.Empty,
                    Description = Text(s, "Description") ?? string.Empty,
                    Keywords = Text(s, "Keywords") ?? string.Empty
                });
            }
            return entry;
        }

        private static int MetaClassId(CatalogStore store, XElement e)
        {
            var name = Text(e, "MetaClass");
            var metaClass = store.FindMetaClass(name);
            if (metaClass == null)
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Catalog.xml: unknown meta class '{0}' on {1} '{2}'.", name, e.Name, Text(e, "Code")));
            }
            return metaClass.Id;
        }

        private static string Text(XElement e, string name)
        {
            var attribute = e.Attribute(name);
            return attribute == null ? null : attribute.Value;
        }

        private static int Int(XElement e, string name)
        {
            var text = Text(e, name);
            return string.IsNullOrEmpty(text) ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
        }

        private static decimal Decimal(XElement e, string name)
        {
            var text = Text(e, name);
            return string.IsNullOrEmpty(text) ? 0m : decimal.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        private static bool Bool(XElement e, string name, bool missing = false)
        {
            var text = Text(e, name);
            return string.IsNullOrEmpty(text) ? missing : XmlConvert.ToBoolean(text.ToLowerInvariant());
        }

        private static DateTime Date(XElement e, string name)
        {
            var text = Text(e, name);
            return string.IsNullOrEmpty(text) ? DateTime.MinValue : XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Utc);
        }
    }

    internal sealed class CurrencyRecord
    {
        public string Code;
        public string Name;
    }

    internal sealed class CurrencyRateRecord
    {
        public string From;
        public string To;
        public decimal Rate;
    }

    internal sealed class MetaClassRecord
    {
        public int Id;
        public string Name;
        public string FriendlyName;
        public readonly List<MetaFieldRecord> Fields = new List<MetaFieldRecord>();
    }

    internal sealed class MetaFieldRecord
    {
        public string Name;
        public string FriendlyName;
        public string Description;
        public string UseInComparing;
    }

    internal sealed class FolderElementRecord
    {
        public Guid Id;
        public string Name;
        public string Url;
    }

    internal sealed class CatalogRecord
    {
        public int Id;
        public string Name;
        public Guid SiteId;
        public string DefaultCurrency;
        public bool IsActive;
        public DateTime StartDate;
        public DateTime EndDate;
    }

    internal sealed class NodeRecord
    {
        public int Id;
        public int CatalogId;
        public int ParentNodeId;
        public string Code;
        public string Name;
        public int MetaClassId;
        public bool IsActive;
        public readonly List<KeyValuePair<string, string>> Meta = new List<KeyValuePair<string, string>>();
        public readonly List<ImageRecord> Images = new List<ImageRecord>();
    }

    internal sealed class ImageRecord
    {
        public string Url;
        public string ThumbnailUrl;
    }

    internal sealed class EntryRecord
    {
        public int Id;
        public int CatalogId;
        public string Code;
        public string Name;
        public string EntryType;
        public int MetaClassId;
        public string TemplateName;
        public bool IsActive;
        public DateTime StartDate;
        public DateTime EndDate;
        public VariationRecord Variation;
        public InventoryRecord Inventory;
        public readonly List<KeyValuePair<string, string>> Meta = new List<KeyValuePair<string, string>>();
        public readonly List<SalePriceRecord> SalePrices = new List<SalePriceRecord>();
        public readonly List<string> NodeCodes = new List<string>();
        public readonly List<AssociationRecord> Associations = new List<AssociationRecord>();
        public readonly List<AssetRecord> Assets = new List<AssetRecord>();
        public readonly List<BundleItemRecord> BundleItems = new List<BundleItemRecord>();
        public readonly List<SeoRecord> Seo = new List<SeoRecord>();

        /// <summary>The most that can be ordered: the variation's maximum, capped by the stock left unless back orders are allowed.</summary>
        public decimal MaxQuantity
        {
            get
            {
                var max = Variation == null ? 0m : Variation.MaxQuantity;
                if (Inventory != null && !Inventory.AllowBackorder)
                {
                    max = Math.Min(max, Math.Max(0m, Inventory.InStock - Inventory.Reserved));
                }
                return max;
            }
        }
    }

    internal sealed class VariationRecord
    {
        public decimal ListPrice;
        public string Currency;
        public int TaxCategoryId;
        public decimal MinQuantity;
        public decimal MaxQuantity;
    }

    internal sealed class SalePriceRecord
    {
        public string SaleType;
        public string SaleCode;
        public decimal UnitPrice;
        public string Currency;
        public decimal MinQuantity;
        public DateTime StartDate;
        public DateTime EndDate;
    }

    internal sealed class InventoryRecord
    {
        public decimal InStock;
        public decimal Reserved;
        public bool AllowBackorder;
    }

    internal sealed class AssociationRecord
    {
        public string Name;
        public string EntryCode;
        public int SortOrder;
    }

    internal sealed class AssetRecord
    {
        public string Key;
        public string GroupName;
        public string AssetType;
        public int SortOrder;
    }

    internal sealed class BundleItemRecord
    {
        public string EntryCode;
        public decimal Quantity;
    }

    internal sealed class SeoRecord
    {
        public string LanguageCode;
        public string Uri;
        public string Title;
        public string Description;
        public string Keywords;
    }
}
