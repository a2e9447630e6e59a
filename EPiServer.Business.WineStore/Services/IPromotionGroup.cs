/*
 * Contract that maps a PromotionGroupKey to a pair of strings, read through the pair's Key and
 * Value.
 */
using System.Collections.Generic;
using PromotionGroupKey = Mediachase.Commerce.Marketing.PromotionGroup.PromotionGroupKey;

namespace EPiServer.Business.WineStore.Services
{
    public interface IPromotionGroup
    {
       KeyValuePair<string, string> GetPromotionGroup(PromotionGroupKey key);
    }
}
