// Stand-in for the commerce host library (Mediachase.Commerce.Catalog.Dto): typed DataSets for catalogs, entries, nodes and currencies.
using System;
using System.Data;
using Mediachase.Data;

namespace Mediachase.Commerce.Catalog.Dto
{
    /// <summary>
    /// The library's CatalogDto holds more tables than this single Catalog table and more columns
    /// than the five declared here. A column the stub leaves out can be neither read nor filled
    /// through this class.
    /// </summary>
    public class CatalogDto : DataSet
    {
        public CatalogDto()
        {
            DataSetName = "CatalogDto";
            Catalog = new CatalogDataTable();
            Tables.Add(Catalog);
        }

        public CatalogDataTable Catalog { get; }

        public class CatalogDataTable : TypedDataTable<CatalogRow>
        {
            public CatalogDataTable() : base("Catalog")
            {
                var id = AddColumn("CatalogId", typeof(int), false);
                id.AutoIncrement = true;
                id.AutoIncrementSeed = 1;
                PrimaryKey = new[] { id };
                AddColumn("Name", typeof(string), false);
                AddColumn("StartDate", typeof(DateTime));
                AddColumn("EndDate", typeof(DateTime));
                AddColumn("IsActive", typeof(bool));
            }
        }

        public class CatalogRow : TypedDataRow
        {
            internal CatalogRow(DataRowBuilder builder) : base(builder) { }

            public int CatalogId { get => Get<int>("CatalogId"); set => Set("CatalogId", value); }
            public string Name { get => Get<string>("Name"); set => Set("Name", value); }
            public DateTime StartDate { get => Get<DateTime>("StartDate"); set => Set("StartDate", value); }
            public DateTime EndDate { get => Get<DateTime>("EndDate"); set => Set("EndDate", value); }
            public bool IsActive { get => Get<bool>("IsActive"); set => Set("IsActive", value); }
        }
    }

    /// <summary>
    /// Only the entry, SEO and variation tables and their two relations are declared. The library's
    /// CatalogEntryDto carries further tables, for example for associations and sale prices, which
    /// have no counterpart in this stub.
    /// </summary>
    public class CatalogEntryDto : DataSet
    {
        public const string EntryVariationRelation = "CatalogEntry_Variation";
        public const string EntrySeoRelation = "CatalogEntry_CatalogItemSeo";

        public CatalogEntryDto()
        {
            DataSetName = "CatalogEntryDto";
            CatalogEntry = new CatalogEntryDataTable();
            CatalogItemSeo = new CatalogItemSeoDataTable();
            Variation = new VariationDataTable();
            Tables.Add(CatalogEntry);
            Tables.Add(CatalogItemSeo);
            Tables.Add(Variation);
            Relations.Add(EntryVariationRelation, CatalogEntry.Columns["CatalogEntryId"], Variation.Columns["CatalogEntryId"]);
            Relations.Add(EntrySeoRelation, CatalogEntry.Columns["CatalogEntryId"], CatalogItemSeo.Columns["CatalogEntryId"]);
        }

        public CatalogEntryDataTable CatalogEntry { get; }
        public CatalogItemSeoDataTable CatalogItemSeo { get; }
        public VariationDataTable Variation { get; }

        public class CatalogEntryDataTable : TypedDataTable<CatalogEntryRow>
        {
            public CatalogEntryDataTable() : base("CatalogEntry")
            {
                var id = AddColumn("CatalogEntryId", typeof(int), false);
                id.AutoIncrement = true;
                id.AutoIncrementSeed = 1;
                PrimaryKey = new[] { id };
                AddColumn("CatalogId", typeof(int));
                AddColumn("Code", typeof(string), false);
                AddColumn("Name", typeof(string));
                AddColumn("ClassTypeId", typeof(string));
                AddColumn("MetaClassId", typeof(int));
                AddColumn("TemplateName", typeof(string));
                AddColumn("IsActive", typeof(bool));
                AddColumn("StartDate", typeof(DateTime));
                AddColumn("EndDate", typeof(DateTime));
            }
        }

        public class CatalogEntryRow : TypedDataRow
        {
            internal CatalogEntryRow(DataRowBuilder builder) : base(builder) { }

            public int CatalogEntryId { get => Get<int>("CatalogEntryId"); set => Set("CatalogEntryId", value); }
            public int CatalogId { get => Get<int>("CatalogId"); set => Set("CatalogId", value); }
            public string Code { get => Get<string>("Code"); set => Set("Code", value); }
            public string Name { get => Get<string>("Name"); set => Set("Name", value); }
            public string ClassTypeId { get => Get<string>("ClassTypeId"); set => Set("ClassTypeId", value); }
            public int MetaClassId { get => Get<int>("MetaClassId"); set => Set("MetaClassId", value); }
            public string TemplateName { get => Get<string>("TemplateName"); set => Set("TemplateName", value); }
            public bool IsActive { get => Get<bool>("IsActive"); set => Set("IsActive", value); }
            public DateTime StartDate { get => Get<DateTime>("StartDate"); set => Set("StartDate", value); }
            public DateTime EndDate { get => Get<DateTime>("EndDate"); set => Set("EndDate", value); }

            public VariationRow[] GetVariationRows() => Children<VariationRow>(EntryVariationRelation);
        }

        public class CatalogItemSeoDataTable : TypedDataTable<CatalogItemSeoRow>
        {
            public CatalogItemSeoDataTable() : base("CatalogItemSeo")
            {
                AddColumn("CatalogEntryId", typeof(int));
                AddColumn("LanguageCode", typeof(string), false);
                AddColumn("Uri", typeof(string));
                AddColumn("Title", typeof(string));
                AddColumn("Description", typeof(string));
                AddColumn("Keywords", typeof(string));
            }
        }

        public class CatalogItemSeoRow : TypedDataRow
        {
            internal CatalogItemSeoRow(DataRowBuilder builder) : base(builder) { }

            public int CatalogEntryId { get => Get<int>("CatalogEntryId"); set => Set("CatalogEntryId", value); }
            public string LanguageCode { get => Get<string>("LanguageCode"); set => Set("LanguageCode", value); }
            public string Uri { get => Get<string>("Uri"); set => Set("Uri", value); }
            public string Title { get => Get<string>("Title"); set => Set("Title", value); }
            public string Description { get => Get<string>("Description"); set => Set("Description", value); }
            public string Keywords { get => Get<string>("Keywords"); set => Set("Keywords", value); }
        }

        public class VariationDataTable : TypedDataTable<VariationRow>
        {
            public VariationDataTable() : base("Variation")
            {
                AddColumn("CatalogEntryId", typeof(int), false);
                AddColumn("ListPrice", typeof(decimal));
                AddColumn("TaxCategoryId", typeof(int));
                AddColumn("MinQuantity", typeof(decimal));
                AddColumn("MaxQuantity", typeof(decimal));
            }
        }

        public class VariationRow : TypedDataRow
        {
            internal VariationRow(DataRowBuilder builder) : base(builder) { }

            public int CatalogEntryId { get => Get<int>("CatalogEntryId"); set => Set("CatalogEntryId", value); }
            public decimal ListPrice { get => Get<decimal>("ListPrice"); set => Set("ListPrice", value); }
            public int TaxCategoryId { get => Get<int>("TaxCategoryId"); set => Set("TaxCategoryId", value); }
            public decimal MinQuantity { get => Get<decimal>("MinQuantity"); set => Set("MinQuantity", value); }
            public decimal MaxQuantity { get => Get<decimal>("MaxQuantity"); set => Set("MaxQuantity", value); }
        }
    }

    public class CatalogNodeDto : DataSet
    {
        public CatalogNodeDto()
        {
            DataSetName = "CatalogNodeDto";
            CatalogNode = new CatalogNodeDataTable();
            Tables.Add(CatalogNode);
        }

        public CatalogNodeDataTable CatalogNode { get; }

        public class CatalogNodeDataTable : TypedDataTable<CatalogNodeRow>
        {
            public CatalogNodeDataTable() : base("CatalogNode")
            {
                var id = AddColumn("CatalogNodeId", typeof(int), false);
                id.AutoIncrement = true;
                id.AutoIncrementSeed = 1;
                PrimaryKey = new[] { id };
                AddColumn("CatalogId", typeof(int));
                AddColumn("ParentNodeId", typeof(int));
                AddColumn("Code", typeof(string), false);
                AddColumn("Name", typeof(string));
                AddColumn("MetaClassId", typeof(int));
                AddColumn("IsActive", typeof(bool));
            }
        }

        public class CatalogNodeRow : TypedDataRow
        {
            internal CatalogNodeRow(DataRowBuilder builder) : base(builder) { }

            public int CatalogNodeId { get => Get<int>("CatalogNodeId"); set => Set("CatalogNodeId", value); }
            public int CatalogId { get => Get<int>("CatalogId"); set => Set("CatalogId", value); }
            public int ParentNodeId { get => Get<int>("ParentNodeId"); set => Set("ParentNodeId", value); }
            public string Code { get => Get<string>("Code"); set => Set("Code", value); }
            public string Name { get => Get<string>("Name"); set => Set("Name", value); }
            public int MetaClassId { get => Get<int>("MetaClassId"); set => Set("MetaClassId", value); }
            public bool IsActive { get => Get<bool>("IsActive"); set => Set("IsActive", value); }
        }
    }

    public class CurrencyDto : DataSet
    {
        public CurrencyDto()
        {
            DataSetName = "CurrencyDto";
            Currency = new CurrencyDataTable();
            Tables.Add(Currency);
        }

        public CurrencyDataTable Currency { get; }

        public class CurrencyDataTable : TypedDataTable<CurrencyRow>
        {
            public CurrencyDataTable() : base("Currency")
            {
                var code = AddColumn("CurrencyCode", typeof(string), false);
                PrimaryKey = new[] { code };
                AddColumn("Name", typeof(string));
            }
        }

        public class CurrencyRow : TypedDataRow
        {
            internal CurrencyRow(DataRowBuilder builder) : base(builder) { }

            public string CurrencyCode { get => Get<string>("CurrencyCode"); set => Set("CurrencyCode", value); }
            public string Name { get => Get<string>("Name"); set => Set("Name", value); }
        }
    }
}
