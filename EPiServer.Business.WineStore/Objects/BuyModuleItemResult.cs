/*
 * Carries the outcome of a buy-module request: success flag, message, login and compare-list
 * state, prices, selectable quantities and promotion names. Prices and discounts are held as
 * strings, so they are formatted before being set.
 */
using System.Collections.Generic;

namespace EPiServer.Business.WineStore.Objects
{
    public class BuyModuleItemResult : IMessage
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public bool IsLoggedIn { get; set; }
        public bool IsInCompareList { get; set; }
        public string MainPrice { get; set; }
        public string DiscountPrice { get; set; }
        public string DiscountPercent { get; set; }
        public string DiscountAmount { get; set; }
        public IEnumerable<int> Quantities { get; set; }
        public IEnumerable<string> Promotions { get; set; }
    }
}
