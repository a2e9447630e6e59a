/*
 * Authorizes a gift card payment by finding the card whose number and security code both match. It
 * then checks that the card has not expired and that its remaining balance covers the payment, and
 * writes the reduced balance back. A failed lookup, an expired card or a short balance returns
 * false with a translated message, while a missing payment throws. The payment amount is converted
 * from the site currency into the default currency before it is taken from the balance.
 */
using System;
using System.Linq;
using Mediachase.BusinessFoundation.Data;
using Mediachase.BusinessFoundation.Data.Business;
using Mediachase.Commerce;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Exceptions;
using Mediachase.Commerce.Plugins.Payment;
using Mediachase.Commerce.Shared;
using log4net;
using EPiServer.Core;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Website.Helpers;

namespace EPiServer.Business.WineStore.Payment.GiftCard
{
    public class GiftCardPaymentGateway : AbstractPaymentGateway
    {
        public const string IsOptionalParameter = "GiftCardIsOptional";

        private CartHelper _cartHelper = new CartHelper(Cart.DefaultName);

        /// <summary>
        /// Returns the DefaultCurrencyCode common setting, or an empty string when that row is
        /// missing.
        /// </summary>
        private static string GetDefaultCurrencyCode()
        {
            var dto = Mediachase.Commerce.Core.Managers.CommonSettingsManager.GetSettingsDto();
            var rows =
                (Mediachase.Commerce.Core.Dto.SettingsDto.CommonSettingsRow[])
                    dto.CommonSettings.Select(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "Name='{0}'", Mediachase.Commerce.Core.Managers.CommonSettingsManager.SettingsNames.DefaultCurrencyCode));
            return rows.Length > 0 ? rows.FirstOrDefault().Value : string.Empty;
        }

        static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(GiftCardPaymentGateway));
        public override bool ProcessPayment(Mediachase.Commerce.Orders.Payment payment, ref string message)
        {
            // Outside an HTTP request the payment is refused without setting a message.
            if (System.Web.HttpContext.Current == null)
                return false;

            // The cast throws for any other payment type; a null payment passes the cast and
            // reaches the exception below.
            var giftCardPayment = (GiftCardPayment)payment;

            if (giftCardPayment == null)
            {
                _log.Debug("Payment information is not specified");
                throw new PaymentException(PaymentException.ErrorType.ConfigurationError, "", message);
            }

            // Pre-set Transaction type to Authorization
            if (String.IsNullOrEmpty(payment.TransactionType))
            {
                payment.TransactionType = TransactionType.Authorization.ToString();
            }

            // Every GiftCard entity is loaded and then matched in memory. Both fields must match
            // exactly, compared case-sensitively, and the first match wins.
            var list = BusinessManager.List("GiftCard", new[] { FilterElement.Empty }, new[] { SortingElement.Empty });

            var giftCard = list
                .Where(e => String.Compare(e.Properties["GiftCardNumber"].Value.ToString(), giftCardPayment.GiftCardNumber) == 0
                    && String.Compare(e.Properties["GiftCardSecurityCode"].Value.ToString(), giftCardPayment.GiftCardSecurityCode) == 0)
                .FirstOrDefault();

            if (giftCard == null)
            {
                message = LanguageManager.Instance.Translate("/WineStore/CheckOut/PaymentStep/GiftCard/Errors/AuthenticationFail");
                return false;
            }

            var expirationDateTime = (DateTime)giftCard.Properties["ExpirationDate"].Value;
            // Adding a day keeps the card usable through its whole expiration date. A card
            // expiring today becomes tomorrow and passes, while one that expired yesterday becomes
            // today and is refused.
            expirationDateTime = expirationDateTime.AddDays(1);
            var expirationDate = expirationDateTime.Date;
            if (DateTime.Compare(expirationDate.Date, DateTime.Now.Date) <= 0)
            {
                message = LanguageManager.Instance.Translate("/WineStore/CheckOut/PaymentStep/GiftCard/Errors/CardExpired");
                return false;
            }

            var amount = (decimal)giftCard.Properties["Amount"].Value; // left balance

            var defaultCurrency = GetDefaultCurrencyCode();
            var giftCardPaymentAmount = CurrencyFormatter.ConvertCurrency(
                giftCardPayment.Amount,
                SiteContext.Current.CurrencyCode,
                ref defaultCurrency
            );

            // Example: a balance of 30 and a converted payment of 25 leave 5, while a payment of
            // 35 gives -5 and is refused, so a card never goes below zero.
            var newAmount = amount - giftCardPaymentAmount; // take out gift card redeemed amount from total

            if (newAmount < 0)
            {
                message = LanguageManager.Instance.Translate("/WineStore/CheckOut/PaymentStep/GiftCard/Errors/NotEnoughBalance");
                return false;
            }

            giftCard.Properties["Amount"].Value = newAmount;
            // Only this update persists the change; every earlier return leaves the card's balance
            // as it was.
            BusinessManager.Update(giftCard);

            return true;

        }
    }
}
