/*
 * Service endpoints that add, edit and read addresses, either for the current customer through an
 * AddressController instance or for a given member contact through its static methods. The write
 * methods reject a null address and stop before any write when Address.IsValid is false, always
 * returning the address's ValidationResults so the client can show per-field errors. Every
 * controller call runs inside ExecuteWithAntiForgery, and the returned token key is placed in
 * AddressResult.TokenKey.
 */
using System;
using System.ServiceModel.Activation;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce.Customers;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class AddressService : ServiceBase, IAddressService
    {
        public AddressResult AddAddress(Address address, bool isDefaultBillingAddress, bool isDefaultShippingAddress)
        {
            var result = new AddressResult { IsSuccess = false };

            // A null address returns IsSuccess false with no validation results.
            if (address == null)
            {
                return result;
            }

            // Validation results are copied before the validity check so a rejected address still
            // reports which fields failed.
            result.ValidateAddressResults = address.ValidationResults;

            if (!address.IsValid)
            {
                return result;
            }

            // Address is assigned inside the lambda, so it is filled only if the anti-forgery
            // check lets the action run.
            result.TokenKey = ExecuteWithAntiForgery(() => result.Address = new AddressController().AddAddress(address, isDefaultBillingAddress, isDefaultShippingAddress));
            result.IsSuccess = true;
            return result;
        }


        public AddressResult AddMemberAddress(Guid contactPrimaryKeyId, Address address, bool isDefaultBillingAddress,
                                              bool isDefaultShippingAddress)
        {
            var result = new AddressResult() {IsSuccess = false};

            if (address == null)
            {
                return result;
            }

            result.ValidateAddressResults = address.ValidationResults;

            if (!address.IsValid)
            {
                return result;
            }

            // The contact is loaded by id and passed to the static controller method. Unlike
            // AddAddress, this path leaves result.Address unset.
            var memberContact = CustomerContext.Current.GetContactById(contactPrimaryKeyId);

            result.TokenKey = ExecuteWithAntiForgery(()
                                                        =>
                                                        AddressController.AddAddress(memberContact, address,
                                                                                            isDefaultBillingAddress,
                                                                                            isDefaultShippingAddress));
            result.IsSuccess = true;
            return result;
        }

        public AddressResult EditAddress(Address address, bool isDefaultBillingAddress, bool isDefaultShippingAddress)
        {
            var result = new AddressResult { IsSuccess = false };

            if (address == null)
            {
                return result;
            }

            result.ValidateAddressResults = address.ValidationResults;

            if (!address.IsValid)
            {
                return result;
            }

            result.TokenKey = ExecuteWithAntiForgery(() => new AddressController().EditAddress(address, isDefaultBillingAddress, isDefaultShippingAddress));
            result.IsSuccess = true;
            return result;
        }

        public AddressResult EditMemberAddress(Guid contactPrimaryKeyId, Address address, bool isDefaultBillingAddress, bool isDefaultShippingAddress)
        {
            var result = new AddressResult() {IsSuccess = false};

            // The member edit also refuses an empty contact id.
            if (address == null || contactPrimaryKeyId == Guid.Empty)
            {
                return result;
            }

            result.ValidateAddressResults = address.ValidationResults;

            if (!address.IsValid)
            {
                return result;
            }

            var memberContact = CustomerContext.Current.GetContactById(contactPrimaryKeyId);

            result.TokenKey = ExecuteWithAntiForgery(()
                                                        =>
                                                        AddressController.EditMemberAccountAddress(memberContact,
                                                                                                   address,
                                                                                                   isDefaultBillingAddress,
                                                                                                   isDefaultShippingAddress));
            result.IsSuccess = true;
            return result;
        }

        public AddressResult GetAddress(Guid addressId)
        {
            // Address stays null when the anti-forgery check skips the lambda.
            var result = new AddressResult { IsSuccess = true };
            result.TokenKey = ExecuteWithAntiForgery(() => result.Address = new AddressController().GetAddress(addressId));
            result.IsSuccess = true;
            return result;
        }

        public AddressResult GetMemberAddress(Guid contactPrimaryKeyId, Guid addressId)
        {
            var result = new AddressResult() {IsSuccess = true};

            var memberContact = CustomerContext.Current.GetContactById(contactPrimaryKeyId);

            // Reads an address belonging to the given member contact rather than to the current
            // customer.
            result.TokenKey = ExecuteWithAntiForgery(() => result.Address = AddressController.GetMemberAccountAddress(memberContact, addressId));
            result.IsSuccess = true;
            return result;
        }
    }
}
