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

    /// <summary>A promotion that applied in an evaluation: to one target entry (entry promotions) or to the whole set (order promotions).</summary>
    public class PromotionItemRecord
    {
        public PromotionItemRecord(PromotionItem promotionItem)
        {
            PromotionItem = promotionItem;
        }

        public PromotionItem PromotionItem { get; private set; }

        /// <summary>The discounted entry; null for an order promotion.</summary>
        internal PromotionEntry Entry { get; set; }

        /// <summary>The discount, in the entries' currency.</summary>
        internal decimal Amount { get; set; }

        /// <summary>The code the discount is known by: the coupon code, else the promotion's name.</summary>
        internal string DiscountCode { get; set; }
    }
}
