/*
 * Checkout control for paying on account. ValidateData runs this control's validators and confirms
 * a logged-in user who has a contact and an organization. PreProcess turns the order total into an
 * OtherPayment, which the credit-on-account gateway later charges against that organization.
 */
using System.Linq;
using EPiServer.Common.Settings;
using EPiServer.Globalization;
using Mediachase.Commerce.Core.Dto;
using Mediachase.Commerce.Core.Managers;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Shared;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Website.BaseControls;

namespace EPiServer.Business.WineStore.Payment.CreditOnAccount
{
    public partial class PaymentMethod : BaseStoreUserControl, IPaymentOption
    {
        private EPiServer.Common.Security.IUser _currentUser = DefaultSecurity.CurrentUser;
        /// <summary>
        /// Finds the DefaultCurrencyCode row in the common settings table and returns its value, or
        /// an empty string when no such row exists.
        /// </summary>
        private static string GetDefaultCurrencyCode()
        {
            var dto = CommonSettingsManager.GetSettingsDto();
            var rows =
                (SettingsDto.CommonSettingsRow[])
                    dto.CommonSettings.Select(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "Name='{0}'", CommonSettingsManager.SettingsNames.DefaultCurrencyCode));
            return rows.Length > 0 ? rows.FirstOrDefault().Value : string.Empty;
        }

        public bool ValidateData()
        {
            // Validates only the validation group named by this control's ID. The account checks
            // that follow return false whatever the validators decide.
            Page.Validate(ID);
            if(_currentUser == null)
            {
                return false;
            }

            var customerContact = CustomerContext.Current.CurrentContact;

            if(customerContact == null)
            {
                return false;
            }
            var organization = customerContact.ContactOrganization;

            if(organization == null)
            {
                return false;
            }
            return Page.IsValid;
        }

        public Mediachase.Commerce.Orders.Payment PreProcess(OrderForm form)
        {

            var defaultCurrency = GetDefaultCurrencyCode();

            var payment = new OtherPayment();

            payment.BillingAddressId = form.BillingAddressId;
            // Converts the total from the site's current currency into the store's default
            // currency before it is stored on the payment.
            payment.Amount = CurrencyFormatter.ConvertCurrency(form.Total, SiteContext.Current.CurrencyCode, ref defaultCurrency);

            return payment;
        }

        public bool PostProcess(OrderForm form)
        {
            return true;
        }
    }
}
