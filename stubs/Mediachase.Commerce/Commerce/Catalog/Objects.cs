// Stand-in for the commerce host library (Mediachase.Commerce.Catalog.Objects): catalog entries, nodes, prices, attributes, assets and associations.
using System;
using System.Collections.Generic;
using Mediachase.Commerce.Shared;

namespace Mediachase.Commerce.Catalog.Objects
{
    public class Price
    {
        public decimal Amount { get; set; }
        public string CurrencyCode { get; set; }

        /// <summary>The amount as display text in its currency.</summary>
        public string FormattedPrice { get; set; }
    }

    public class SalePrice
    {
        public string SaleType { get; set; }
        public string SaleCode { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public Price UnitPrice { get; set; }
    }

    public class SalePrices
    {
        public SalePrice[] SalePrice { get; set; }
    }

    /// <summary>A named attribute with one or more text values.</summary>
    public class ItemAttribute
    {
        public string Name { get; set; }
        public string[] Value { get; set; }

        public override string ToString()
        {
            return Value == null ? string.Empty : string.Join(", ", Value);
        }
    }

    public class Images
    {
        public Image[] Image { get; set; }
    }

    /// <summary>Attributes of an entry or node; the indexer finds an attribute by name (null if absent).</summary>
    public class ItemAttributes
    {
        public ItemAttribute[] Attribute { get; set; }
        public Images Images { get; set; }
        public Price ListPrice { get; set; }
        public decimal MinQuantity { get; set; }
        public decimal MaxQuantity { get; set; }

        public ItemAttribute this[string name]
        {
            get
            {
                if (Attribute != null)
                {
                    foreach (var attribute in Attribute)
                    {
                        if (attribute != null && string.Equals(attribute.Name, name, StringComparison.OrdinalIgnoreCase))
                        {
                            return attribute;
                        }
                    }
                }
                return null;
            }
        }
    }

    public class ItemAsset
    {
        public string AssetKey { get; set; }
        public string AssetType { get; set; }
        public string GroupName { get; set; }
        public int SortOrder { get; set; }
    }

    public class CatalogNode
    {
        public int CatalogNodeId { get; set; }
        public int CatalogId { get; set; }
        public int ParentNodeId { get; set; }

        /// <summary>The node code.</summary>
        public string ID { get; set; }
        public string Name { get; set; }
        public ItemAttributes ItemAttributes { get; set; }
    }

    public class Nodes
    {
        public CatalogNode[] CatalogNode { get; set; }
    }

    /// <summary>A catalog category (the project only names the type).</summary>
    public class Category
    {
    }

    public class EntryAssociation
    {
        public Entry Entry { get; set; }
        public int SortOrder { get; set; }
    }

    public class EntryAssociations
    {
        public EntryAssociation[] Association { get; set; }
    }

    public class Association
    {
        public string Name { get; set; }
        public EntryAssociations EntryAssociations { get; set; }
    }

    /// <summary>A catalog entry; ID is the entry code, CatalogEntryId the numeric key.</summary>
    public class Entry
    {
        public int CatalogEntryId { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public string EntryType { get; set; }
        public int MetaClassId { get; set; }
        public bool IsActive { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public ItemAttributes ItemAttributes { get; set; }
        public SalePrices SalePrices { get; set; }
        public ItemAsset[] Assets { get; set; }
        public Association[] Associations { get; set; }
        public Nodes Nodes { get; set; }
    }

    /// <summary>A page of entries; Entry is null when there are none.</summary>
    public class Entries
    {
        public Entry[] Entry { get; set; }
        public int TotalResults { get; set; }

        public Entry this[int index] => Entry[index];
    }
}
