using System.Collections.Generic;
using Mediachase.Commerce.Marketing.PromotionGroup;

namespace EPiServer.Business.WineStore.Services
{
    /// <summary>
    /// Maps a promotion group key to a pair of strings.
    /// </summary>
    public interface IPromotionGroup
    {
       KeyValuePair<string, string> GetPromotionGroup(PromotionGroupKey key);
    }
}
