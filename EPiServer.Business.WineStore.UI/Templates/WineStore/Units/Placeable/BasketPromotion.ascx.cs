/*
 * Lets a shopper apply a promotion code to the basket. OnInit fills in translated texts and hooks
 * the apply button and the shared ErrorManager error event. A click stores the code in the
 * marketing context and a per-user cookie, then raises UpdateControl. On each PreRender the
 * control hides itself for an empty basket, re-validates the code and looks for a matching
 * discount, first on the order form and then on each line item. If none is found it raises the
 * invalid-code warning through ErrorManager, which Instance_Error turns into a marked input and a
 * visible message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using EPiServer.Business.Commerce;
using Mediachase.Commerce.Marketing;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Security;
using Mediachase.Commerce.Website;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public class BasketPromotion : ShoppingBasketControlBase
    {
        public delegate void UpdateControlHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised after a click has stored or cleared the code, so a subscriber can react. Nothing
        /// is raised when no handler is attached.
        /// </summary>
        public event UpdateControlHandler UpdateControl;

        private string _promotionWarning;

        private string _promotionDefaultText;

        protected TextBox PromotionCode;

        protected LinkButton ApplyPromotionButton;

        protected Literal PromotionMessage;

        public void ApplyPromotionCode()
        {
            // Replace removes the class name but keeps the surrounding spaces, e.g. "field
            // enoInputNotCorrect" becomes "field ". Instance_Error adds the class again only when
            // it is missing.
            PromotionCode.CssClass = PromotionCode.CssClass.Replace("enoInputNotCorrect", string.Empty);
            PromotionMessage.Visible = false;
            PromotionMessage.Text = string.Empty;

            if (IsValidPromotionCode())
            {
                var discounts = FindPromotionDiscounts(PromotionCode.Text, CartHelper.OrderForm.Discounts);

                if (discounts.Count() == 0)
                {
                    var lineItems = CartHelper.OrderForm.LineItems.ToArray();
                    // With no match at the order-form level, each line item's discounts are
                    // searched instead. SelectMany can then yield one match per line item.
                    discounts = lineItems.SelectMany(x => FindPromotionDiscounts(PromotionCode.Text, x.Discounts));
                }

                if (discounts.Count() == 0)
                {
                    ErrorManager.GenerateError(_promotionWarning);
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // DefaultSettings runs during Init, before postback data loads, so on a postback the
            // default text put into the box is replaced by what the user typed.
            DefaultSettings();

            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            Visible = CartHelper.LineItems.Count() > 0;

            ApplyPromotionCode();

            base.OnPreRender(e);
        }

        protected void ApplyPromotionButton_Click(object sender, EventArgs e)
        {
            // The return value is ignored here; what matters is that the code is stored, or the
            // cookie cleared, before the host reacts.
            IsValidPromotionCode();

            if (UpdateControl != null)
            {
                UpdateControl(sender, e);
            }
        }

        protected void Instance_Error(object sender, ErrorEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Message))
            {
                return;
            }

            // Only the invalid-code warning is handled, so other messages raised through
            // ErrorManager leave this control unchanged.
            if (!e.Message.Equals(_promotionWarning, StringComparison.CurrentCulture))
            {
                return;
            }

            if (PromotionCode.CssClass.IndexOf("enoInputNotCorrect") == -1)
            {
                PromotionCode.CssClass = PromotionCode.CssClass + " enoInputNotCorrect";
            }

            PromotionMessage.Visible = true;
            PromotionMessage.Text = e.Message;
        }

        private void DefaultSettings()
        {
            _promotionWarning = Translate("/WineStore/ShoppingBasket/InvalidPromotionCode");
            _promotionDefaultText = Translate("/WineStore/ShoppingBasket/Labels/EnterCode");

            PromotionCode.Text = _promotionDefaultText;
            var applyText = Translate("/WineStore/ShoppingBasket/Labels/ApplyButton");

            ApplyPromotionButton.Text = applyText;
            ApplyPromotionButton.ToolTip = applyText;

            PromotionCode.CssClass = PromotionCode.CssClass.Replace("enoInputNotCorrect", string.Empty);
            PromotionMessage.Visible = false;
            PromotionMessage.Text = string.Empty;

            ErrorManager.Instance.Error += new ErrorEventHandler(Instance_Error);
            ApplyPromotionButton.Click += new EventHandler(ApplyPromotionButton_Click);
        }

        private void RemovePromotionCode()
        {
            string usercookieName = SecurityContext.Current.GetCurrentUserComplexKey(MarketingContext.ContextConstants.Coupons);
            if (!String.IsNullOrEmpty(usercookieName))
            {
                CookieHelper.Remove(usercookieName);
            }
        }

        /// <summary>
        /// Returns false and deletes the coupon cookie when the trimmed text is empty, equals the
        /// translated placeholder, or the cart is empty. Otherwise it stores the untrimmed text as
        /// the marketing coupon and in the per-user coupon cookie, and returns true.
        /// </summary>
        private bool IsValidPromotionCode()
        {
            if (string.IsNullOrEmpty(PromotionCode.Text.Trim()))
            {
                RemovePromotionCode();
                return false;
            }
            if (PromotionCode.Text.Trim().Equals(_promotionDefaultText, StringComparison.CurrentCulture))
            {
                RemovePromotionCode();
                return false;
            }
            if (CartHelper.IsEmpty)
            {
                RemovePromotionCode();
                return false;
            }

            SetMarketingContextPromotionCode(PromotionCode.Text);
            string usercookieName = SecurityContext.Current.GetCurrentUserComplexKey(MarketingContext.ContextConstants.Coupons);
            EPiServer.Business.Commerce.CookieHelper.Set(usercookieName, PromotionCode.Text, true);
            return true;
        }

        private static void SetMarketingContextPromotionCode(string promotionCode)
        {
            // A fresh one-item list replaces any earlier one, so only one coupon code is active at
            // a time.
            var campaignCodeList = new List<string> { promotionCode };

            if (!MarketingContext.Current.MarketingProfileContext.ContainsKey(MarketingContext.ContextConstants.Coupons))
            {
                MarketingContext.Current.MarketingProfileContext.Add(MarketingContext.ContextConstants.Coupons, campaignCodeList);
            }
            else
            {
                MarketingContext.Current.MarketingProfileContext[MarketingContext.ContextConstants.Coupons] = campaignCodeList;
            }
        }

        /// <summary>
        /// Matches DiscountCode ignoring case and stops at the first hit, so the result holds zero
        /// or one discount. Entries that are not Discount are skipped. Example: "wine10" matches a
        /// discount coded "WINE10".
        /// </summary>
        private static IEnumerable<Discount> FindPromotionDiscounts(string promotionCode, IList discountList)
        {
            var filteredDiscount = new List<Discount>();

            foreach (var discount in discountList)
            {
                var orderFormDiscount = discount as Discount;

                if (orderFormDiscount != null && orderFormDiscount.DiscountCode.Equals(promotionCode, StringComparison.OrdinalIgnoreCase))
                {
                    filteredDiscount.Add(orderFormDiscount);
                    break;
                }
            }

            return filteredDiscount;
        }
    }
}
