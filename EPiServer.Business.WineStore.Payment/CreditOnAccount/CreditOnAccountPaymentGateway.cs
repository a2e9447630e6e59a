/*
 * Authorizes an on-account payment by charging it against the balance of the logged-in customer's
 * organization. ProcessPayment walks from the current user to the customer contact and then to its
 * organization, and returns false with a translated message at the first missing link. Otherwise
 * it subtracts the payment from the organization's Amount, refuses the charge if the result passes
 * the debt limit, and saves the new balance.
 */
using System;
using EPiServer.Common.Security;
using EPiServer.Common.Settings;
using EPiServer.Core;
using log4net;
using Mediachase.BusinessFoundation.Data;
using Mediachase.BusinessFoundation.Data.Business;
using Mediachase.Commerce;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Exceptions;
using Mediachase.Commerce.Plugins.Payment;

namespace EPiServer.Business.WineStore.Payment.CreditOnAccount
{
    public class CreditOnAccountPaymentGateway : AbstractPaymentGateway
    {
        /// <summary>
        /// Read once when the gateway is constructed, so it holds the user of the request that
        /// created this instance.
        /// </summary>
        private readonly IUser _currentUser = DefaultSecurity.CurrentUser;

        static readonly ILog _log = LogManager.GetLogger(typeof(CreditOnAccountPaymentGateway));
        public const string IsCompanyPaymentMethodParameter = "CreditOnAccountIsCompanyPaymentMethod";

        /// <summary>
        /// Returns true only after the new balance has been saved; every refusal sets message and
        /// leaves the organization unchanged.
        /// </summary>
        public override bool ProcessPayment(Mediachase.Commerce.Orders.Payment payment, ref string message)
        {
            if (payment == null)
            {
                message = LanguageManager.Instance.Translate("/WineStore/Checkout/PaymentStep/CreditOnAccount/Errors/PaymentInformationNotFound");
                return false;
            }

            // Pre-set Transaction type to Authorization
            if (String.IsNullOrEmpty(payment.TransactionType))
            {
                payment.TransactionType = TransactionType.Authorization.ToString();
            }

            // The cast throws if the payment is not an OtherPayment, the type that the
            // credit-on-account PaymentMethod.PreProcess creates.
            var collectionAccountPayment = (OtherPayment)payment;

            if(_currentUser == null)
            {
                message = LanguageManager.Instance.Translate("/WineStore/Checkout/PaymentStep/CreditOnAccount/Errors/CurrentUserNotLoggedIn");
                return false;
            }

            var customerContact = CustomerContext.Current.CurrentContact;

            if(customerContact == null)
            {
                message = LanguageManager.Instance.Translate("/WineStore/Checkout/PaymentStep/CreditOnAccount/Errors/CustomerContactInformationNotFound");
                return false;
            }
            var organization = customerContact.ContactOrganization;

            if(organization == null)
            {
                message = LanguageManager.Instance.Translate("/WineStore/Checkout/PaymentStep/CreditOnAccount/Errors/ContactOrganizationNotFound");
                return false;
            }

            // Overlimitation of Debt Amount Validation 
            var newAmount = ((decimal)organization.Properties["Amount"].Value) - collectionAccountPayment.Amount;
            // Amount must hold a decimal for the cast above, and a null LimitDebtAmount skips the
            // limit check. Example: Amount 100 and a payment of 150 give newAmount -50; a limit of
            // 40 gives -10 and the charge is refused, while a limit of 60 gives 10 and it passes.
            if (organization.Properties["LimitDebtAmount"].Value != null && ((decimal)organization.Properties["LimitDebtAmount"].Value) + newAmount < 0)
            {
                message = LanguageManager.Instance.Translate("/WineStore/Checkout/PaymentStep/CreditOnAccount/Errors/OverLimitationOfDebtAmount");
                return false;
            }

            // The balance may go negative, down to minus the debt limit, and SaveChanges persists
            // it before success is reported.
            organization.Properties["Amount"].Value = newAmount;
            organization.SaveChanges();
            return true;
        }
    }
}
