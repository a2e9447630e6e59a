// Stand-in for the commerce host library (Mediachase.Commerce.Marketing.Dto): the promotion DataSet.
using System.Data;
using Mediachase.Data;

namespace Mediachase.Commerce.Marketing.Dto
{
    public class PromotionDto : DataSet
    {
        private const string LanguageRelation = "Promotion_PromotionLanguage";

        public PromotionDto() : base("PromotionDto")
        {
            var promotion = new PromotionDataTable();
            var language = new PromotionLanguageDataTable();
            Tables.Add(promotion);
            Tables.Add(language);
            Relations.Add(new DataRelation(LanguageRelation, promotion.Columns["PromotionId"], language.Columns["PromotionId"], false));
        }

        public PromotionDataTable Promotion
        {
            get { return (PromotionDataTable)Tables["Promotion"]; }
        }

        public PromotionLanguageDataTable PromotionLanguage
        {
            get { return (PromotionLanguageDataTable)Tables["PromotionLanguage"]; }
        }

        public class PromotionDataTable : TypedDataTable<PromotionRow>
        {
            public PromotionDataTable() : base("Promotion")
            {
                var id = AddColumn("PromotionId", typeof(int));
                AddColumn("Name", typeof(string));
                AddColumn("PromotionGroup", typeof(string));
                PrimaryKey = new[] { id };
            }
        }

        public class PromotionRow : TypedDataRow
        {
            protected internal PromotionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int PromotionId { get { return Get<int>("PromotionId"); } set { Set("PromotionId", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            public string PromotionGroup { get { return Get<string>("PromotionGroup"); } set { Set("PromotionGroup", value); } }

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
