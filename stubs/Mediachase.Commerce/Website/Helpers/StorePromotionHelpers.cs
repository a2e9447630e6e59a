// Stand-in for the commerce host library (Mediachase.Commerce.Website.Helpers): entry names, URLs and prices, payment plug-ins, promotion evaluation.
using System;
using System.Web.UI;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Marketing;

namespace Mediachase.Commerce.Website.Helpers
{
    public static class StoreHelper
    {
        /// <summary>The entry's display name in the current language.</summary>
        public static string GetEntryDisplayName(Entry entry)
        {
            throw new NotImplementedException();
        }

        public static string GetNodeDisplayName(CatalogNode node)
        {
            throw new NotImplementedException();
        }

        public static string GetEntryUrl(Entry entry)
        {
            throw new NotImplementedException();
        }

        /// <summary>The price of the entry for this quantity in the current currency (never null).</summary>
        public static Price GetSalePrice(Entry entry, decimal quantity)
        {
            throw new NotImplementedException();
        }

        /// <summary>The entry's price after catalog promotions, or null when none applies.</summary>
        public static Price GetDiscountPrice(Entry entry)
        {
            throw new NotImplementedException();
        }

        /// <summary>Loads the checkout control of the payment method with this system keyword into the parent.</summary>
        public static Control LoadPaymentPlugin(Control parent, string systemKeyword)
        {
            throw new NotImplementedException();
        }
    }

    public class PromotionHelper
    {
        public PromotionHelper()
        {
            PromotionContext = new PromotionContext();
        }

        public PromotionContext PromotionContext { get; set; }

        /// <summary>Evaluates the promotions of the context's target group and fills PromotionContext.PromotionResult.</summary>
        public void Eval(PromotionFilter filter)
        {
            throw new NotImplementedException();
        }
    }
}
