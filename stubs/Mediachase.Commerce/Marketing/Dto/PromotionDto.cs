// Stand-in for the commerce host library (Mediachase.Commerce.Marketing.Dto): the promotion DataSet (campaigns, promotions, display names).
using System;
using System.Data;
using Mediachase.Data;

namespace Mediachase.Commerce.Marketing.Dto
{
    /// <summary>
    /// Three tables joined by two named relations that create no constraints. A promotion may
    /// therefore carry a CampaignId that matches no campaign row, and then its CampaignRow is null.
    /// Language rows may also point at promotions that do not exist. PromotionLanguage has no
    /// primary key, so several rows for the same promotion and language are accepted, and
    /// GetPromotionLanguageRows returns them all. Campaign and Promotion are keyed by their ids, so
    /// adding a second row with an id already present throws. Any column left as DBNull reads as 0,
    /// null, false or DateTime.MinValue.
    /// </summary>
    public class PromotionDto : DataSet
    {
        private const string LanguageRelation = "Promotion_PromotionLanguage";
        private const string CampaignRelation = "Campaign_Promotion";

        public PromotionDto() : base("PromotionDto")
        {
            var campaign = new CampaignDataTable();
            var promotion = new PromotionDataTable();
            var language = new PromotionLanguageDataTable();
            Tables.Add(campaign);
            Tables.Add(promotion);
            Tables.Add(language);
            Relations.Add(new DataRelation(CampaignRelation, campaign.Columns["CampaignId"], promotion.Columns["CampaignId"], false));
            Relations.Add(new DataRelation(LanguageRelation, promotion.Columns["PromotionId"], language.Columns["PromotionId"], false));
        }

        public CampaignDataTable Campaign
        {
            get { return (CampaignDataTable)Tables["Campaign"]; }
        }

        public PromotionDataTable Promotion
        {
            get { return (PromotionDataTable)Tables["Promotion"]; }
        }

        public PromotionLanguageDataTable PromotionLanguage
        {
            get { return (PromotionLanguageDataTable)Tables["PromotionLanguage"]; }
        }

        /// <summary>Campaigns: a promotion runs only while its campaign is active and within its dates.</summary>
        public class CampaignDataTable : TypedDataTable<CampaignRow>
        {
            public CampaignDataTable() : base("Campaign")
            {
                var id = AddColumn("CampaignId", typeof(int));
                AddColumn("Name", typeof(string));
                AddColumn("IsActive", typeof(bool));
                AddColumn("StartDate", typeof(DateTime));
                AddColumn("EndDate", typeof(DateTime));
                PrimaryKey = new[] { id };
            }
        }

        public class CampaignRow : TypedDataRow
        {
            protected internal CampaignRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int CampaignId { get { return Get<int>("CampaignId"); } set { Set("CampaignId", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            public bool IsActive { get { return Get<bool>("IsActive"); } set { Set("IsActive", value); } }
            public DateTime StartDate { get { return Get<DateTime>("StartDate"); } set { Set("StartDate", value); } }
            public DateTime EndDate { get { return Get<DateTime>("EndDate"); } set { Set("EndDate", value); } }
        }

        /// <summary>
        /// Promotions. PromotionGroup "Catalog" discounts entries (those in CatalogNodeCode and/or with
        /// CatalogEntryCode; all entries when both are empty) from MinQuantity on; "Order" discounts the
        /// order from MinOrderAmount (in Currency) on. The reward is Percentage of the amount. A promotion
        /// with a CouponCode applies only while that coupon is in the marketing context.
        /// </summary>
        public class PromotionDataTable : TypedDataTable<PromotionRow>
        {
            public PromotionDataTable() : base("Promotion")
            {
                var id = AddColumn("PromotionId", typeof(int));
                AddColumn("CampaignId", typeof(int));
                AddColumn("Name", typeof(string));
                AddColumn("PromotionGroup", typeof(string));
                AddColumn("IsActive", typeof(bool));
                AddColumn("StartDate", typeof(DateTime));
                AddColumn("EndDate", typeof(DateTime));
                AddColumn("Priority", typeof(int));
                AddColumn("CouponCode", typeof(string));
                AddColumn("CatalogNodeCode", typeof(string));
                AddColumn("CatalogEntryCode", typeof(string));
                AddColumn("MinQuantity", typeof(decimal));
                AddColumn("MinOrderAmount", typeof(decimal));
                AddColumn("Currency", typeof(string));
                AddColumn("Percentage", typeof(decimal));
                PrimaryKey = new[] { id };
            }
        }

        public class PromotionRow : TypedDataRow
        {
            protected internal PromotionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int PromotionId { get { return Get<int>("PromotionId"); } set { Set("PromotionId", value); } }
            public int CampaignId { get { return Get<int>("CampaignId"); } set { Set("CampaignId", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            public string PromotionGroup { get { return Get<string>("PromotionGroup"); } set { Set("PromotionGroup", value); } }
            public bool IsActive { get { return Get<bool>("IsActive"); } set { Set("IsActive", value); } }
            public DateTime StartDate { get { return Get<DateTime>("StartDate"); } set { Set("StartDate", value); } }
            public DateTime EndDate { get { return Get<DateTime>("EndDate"); } set { Set("EndDate", value); } }
            public int Priority { get { return Get<int>("Priority"); } set { Set("Priority", value); } }
            public string CouponCode { get { return Get<string>("CouponCode"); } set { Set("CouponCode", value); } }
            public string CatalogNodeCode { get { return Get<string>("CatalogNodeCode"); } set { Set("CatalogNodeCode", value); } }
            public string CatalogEntryCode { get { return Get<string>("CatalogEntryCode"); } set { Set("CatalogEntryCode", value); } }
            public decimal MinQuantity { get { return Get<decimal>("MinQuantity"); } set { Set("MinQuantity", value); } }
            public decimal MinOrderAmount { get { return Get<decimal>("MinOrderAmount"); } set { Set("MinOrderAmount", value); } }
            public string Currency { get { return Get<string>("Currency"); } set { Set("Currency", value); } }
            public decimal Percentage { get { return Get<decimal>("Percentage"); } set { Set("Percentage", value); } }

            public CampaignRow CampaignRow
            {
                get { return Parent<CampaignRow>(CampaignRelation); }
            }

            public PromotionLanguageRow[] GetPromotionLanguageRows()
            {
                return Children<PromotionLanguageRow>(LanguageRelation);
            }
        }

        public class PromotionLanguageDataTable : TypedDataTable<PromotionLanguageRow>
        {
            public PromotionLanguageDataTable() : base("PromotionLanguage")
            {
                AddColumn("PromotionId", typeof(int));
                AddColumn("LanguageCode", typeof(string));
                AddColumn("DisplayName", typeof(string));
            }
        }

        public class PromotionLanguageRow : TypedDataRow
        {
            protected internal PromotionLanguageRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int PromotionId { get { return Get<int>("PromotionId"); } set { Set("PromotionId", value); } }
            public string LanguageCode { get { return Get<string>("LanguageCode"); } set { Set("LanguageCode", value); } }
            public string DisplayName { get { return Get<string>("DisplayName"); } set { Set("DisplayName", value); } }
        }
    }
}
