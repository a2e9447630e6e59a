/*
 * Service endpoints for the checkout steps, each creating a new CheckoutController per call.
 * Payment information, shipping options and payment cost are read directly. The form submissions
 * and the shipping address reset run inside ExecuteWithAntiForgery, and their result carries the
 * token key that call returns.
 */
using System;
using System.ServiceModel.Activation;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class CheckoutService : ServiceBase, ICheckoutService
    {
        /// <summary>
        /// Read-only lookups run without the anti-forgery check.
        /// </summary>
        public CompanyCheckoutPaymentResult GetPaymentStepInformation(string languageCode)
        {
            return new CheckoutController().GetPaymentStepInformation(languageCode);
        }

        public  CheckoutResult GetShippingOptionsForAddress(Address address)
        {
            return new CheckoutController().GetShippingOptionsForNewAddress(address);
        }

        public  CheckoutResult GetShippingOptionsByAddressId(Guid addressId)
        {
            return new CheckoutController().GetShippingOptions(addressId);
        }

        public CheckoutResult GetPaymentCost()
        {
            return new CheckoutController().GetPaymentCost();
        }

        public  CheckoutResult SubmitAddressForm(
            bool useAsDeliveryAddress, 
            Guid selectedShippingMethodId, 
            Address billingAddress,
            Guid billingAddressId)
        {
            // Starts as a failure, so if the token check skips the lambda the caller still gets
            // IsSuccess false along with a token key.
            CheckoutResult ret = new CheckoutResult()
                         {
                             IsSuccess = false
                         };

            string genToken = ExecuteWithAntiForgery(() =>
            {
                // The lambda replaces ret with the controller's result, so the TokenKey below is
                // set on whichever object ends up in ret.
                ret = new CheckoutController().SubmitAddressForm(
                            useAsDeliveryAddress, selectedShippingMethodId, billingAddress, billingAddressId);
            });

            ret.TokenKey = genToken;
            return ret;
        }

        public  CheckoutResult SubmitCompanyAddressForm(
            bool isMultipleShipment,
            Guid selectedShippingMethodId,
            DeliveryInfo[] multipleDeliveryInfo,
            bool useAsDeliveryAddress, 
            Address billingAddress,
            Guid billingAddressId)
        {
            CheckoutResult ret = new CheckoutResult()
            {
                IsSuccess = false
            };

            string genToken = ExecuteWithAntiForgery(() =>
            {
                // Company checkout additionally passes the multiple-shipment flag and the per-line
                // delivery info.
                ret = new CheckoutController().SubmitCompanyAddressForm(
                            isMultipleShipment, 
                            selectedShippingMethodId, 
                            multipleDeliveryInfo,
                            useAsDeliveryAddress, 
                            billingAddress, 
                            billingAddressId);
            });

            ret.TokenKey = genToken;
            return ret;
        }

        
        public CheckoutResult ResetShippingAddress()
        {
            CheckoutResult ret = new CheckoutResult()
            {
                IsSuccess = false
            };

            string genToken = ExecuteWithAntiForgery(() =>
            {
                // The reset takes no input but still requires a valid token.
                ret = new CheckoutController().ResetShippingAddress();
            });

            ret.TokenKey = genToken;
            return ret;
        }
    }
}
