// Stand-in for the commerce host library (Mediachase.Commerce.Marketing.Objects): promotion items and the records of applied promotions.
using Mediachase.Commerce.Marketing.Dto;

namespace Mediachase.Commerce.Marketing.Objects
{
    public class PromotionItem
    {
        public PromotionItem(PromotionDto.PromotionRow dataRow)
        {
            DataRow = dataRow;
        }

        public PromotionDto.PromotionRow DataRow { get; private set; }
    }

    /// <summary>A promotion that applied in an evaluation.</summary>
    public class PromotionItemRecord
    {
        public PromotionItemRecord(PromotionItem promotionItem)
        {
            PromotionItem = promotionItem;
        }

        public PromotionItem PromotionItem { get; private set; }
    }
}
