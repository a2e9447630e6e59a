using System;
using System.Linq;
using EPiServer.Business.WineStore.Objects;
using Mediachase.BusinessFoundation.Data;
using Mediachase.Commerce.Core;
using Mediachase.Commerce.Customers;
using Address = EPiServer.Business.WineStore.Objects.Address;

namespace EPiServer.Business.WineStore.Controllers
{
    /// <summary>
    /// Provides methods for managing customer addresses.
    /// </summary>
    /// <seealso cref="Mediachase.Commerce.Customers" />
    public class AddressController
    {
        /// <summary>
        /// The contact is read once when the controller is built, so the instance methods act on
        /// whoever was current at that moment, which may be null for an anonymous visitor.
        /// </summary>
        private readonly CustomerContact _customerContact = CustomerContext.Current.CurrentContact;

        /// <summary>
        /// Adds a new <see cref="Address" /> to the authenticated user
        /// </summary>
        /// <param name="address">The <see cref="Address" /> to add.</param>
        /// <param name="isDefaultBillingAddress">Whether the supplied <see cref="Address" /> should be added as a the default billing address.</param>
        /// <param name="isDefaultShippingAddress">Whether the supplied <see cref="Address" /> should be added as a the default shipping address.</param>
        /// <returns>
        /// The <see cref="Address" /> that was created
        /// </returns>
        public Address AddAddress(Address address, bool isDefaultBillingAddress, bool isDefaultShippingAddress)
        {
            return AddAddress(_customerContact, address, isDefaultBillingAddress, isDefaultShippingAddress);
        }

        /// <summary>
        /// Adds a new <see cref="Address" /> to the supplied <see cref="CustomerContact" />
        /// </summary>
        /// <param name="contact">The <see cref="CustomerContact" /> to update.</param>
        /// <param name="address">The <see cref="Address" /> to add.</param>
        /// <param name="isDefaultBillingAddress">Whether the supplied <see cref="Address" /> should be added as a the default billing address.</param>
        /// <param name="isDefaultShippingAddress">Whether the supplied <see cref="Address" /> should be added as a the default shipping address.</param>
        /// <returns>
        /// The <see cref="Address" /> that was created
        /// </returns>
        public static Address AddAddress(CustomerContact contact, Address address, bool isDefaultBillingAddress, bool isDefaultShippingAddress)
        {
            // A null contact or address adds nothing and saves nothing; callers must be ready for
            // a null result.
            if (contact == null || address == null)
                return null;

            var customerAddress = CustomerAddress.CreateForApplication(AppContext.Current.ApplicationId);

            // The new address is attached to the contact before its fields are filled, so the
            // preferred-address assignments below refer to an address the contact already owns.
            contact.AddContactAddress(customerAddress);

            UpdateCustomerAddress(contact, customerAddress, address, isDefaultBillingAddress, isDefaultShippingAddress);

            // One save persists both the new address and any change to the preferred billing or
            // shipping address.
            contact.SaveChanges();

            var newAddress = new Address(customerAddress);
            // Only when the caller gave no country name is it looked up from the code, so a
            // supplied name is returned as given even if it does not match the code.
            if (string.IsNullOrEmpty(address.CountryName))
            {
                newAddress.CountryName = GetCountryName(customerAddress.CountryCode);
            }

            return newAddress;
        }

        private static string GetCountryName(string countryCode)
        {
            // Codes are compared ordinally, so case must match exactly; an unknown or null code
            // yields no country.
            var country = Mediachase.Commerce.Orders.Managers.CountryManager.GetCountries().Country.Where(c => c.Code.Equals(countryCode, StringComparison.Ordinal)).FirstOrDefault();

            // An unmatched code gives an empty name rather than null.
            if (country == null) return string.Empty;

            return country.Name;
        }

        /// <summary>
        /// Copies every field, overwriting existing values even with null, then reconciles the
        /// default flags.
        /// </summary>
        private static void UpdateCustomerAddress(CustomerContact customerContact, CustomerAddress customerAddress, Address address, bool isDefaultBillingAddress, bool isDefaultShippingAddress)
        {
            customerAddress.Name = address.Title;
            customerAddress.FirstName = address.FirstName;
            customerAddress.LastName = address.LastName;
            customerAddress.OrganizationName = address.Company;
            customerAddress.Email = address.Email;
            customerAddress.DaytimePhoneNumber = address.PhoneNumber;
            customerAddress.CountryCode = address.CountryCode;
            customerAddress.CountryName = address.CountryName;
            customerAddress.PostalCode = address.PostalCode;
            customerAddress.Line1 = address.Line1;
            customerAddress.Line2 = address.Line2;
            customerAddress.City = address.Town;
            customerAddress.State = address.County;

            // Clearing the flag only removes the default when this address currently holds it, so
            // another address that is the default is left alone.
            if (isDefaultBillingAddress)
            {
                customerContact.PreferredBillingAddress = customerAddress;
            }
            else if (customerContact.PreferredBillingAddressId.HasValue && customerContact.PreferredBillingAddressId.Value == customerAddress.AddressId)
            {
                customerContact.PreferredBillingAddressId = null;
            }

            // Shipping follows the same rule as billing: set when flagged, cleared only if this
            // address is the current default.
            if (isDefaultShippingAddress)
            {
                customerContact.PreferredShippingAddress = customerAddress;
            }
            else
            {
                if (customerContact.PreferredShippingAddressId.HasValue && customerContact.PreferredShippingAddressId.Value == customerAddress.AddressId)
                {
                    customerContact.PreferredShippingAddressId = null;
                }
            }
        }

        /// <summary>
        /// Edits the supplied <see cref="Address" /> of the authenticated user
        /// </summary>
        /// <param name="address">The <see cref="Address" /> to update.</param>
        /// <param name="isDefaultBillingAddress">Whether the supplied <see cref="Address" /> should be changed to the default billing address.</param>
        /// <param name="isDefaultShippingAddress">Whether the supplied <see cref="Address" /> should be changed to the default shipping address.</param>
        public void EditAddress(Address address, bool isDefaultBillingAddress, bool isDefaultShippingAddress)
        {
            EditMemberAccountAddress(_customerContact, address, isDefaultBillingAddress, isDefaultShippingAddress);
        }

        /// <summary>
        /// Edits the supplied <see cref="Address" /> of the supplied <see cref="CustomerContact" />
        /// </summary>
        /// <param name="customerContact">The <see cref="CustomerContact" /> to update.</param>
        /// <param name="address">The <see cref="Address" /> to update.</param>
        /// <param name="isDefaultBillingAddress">Whether the supplied <see cref="Address" /> should be changed to the default billing address.</param>
        /// <param name="isDefaultShippingAddress">Whether the supplied <see cref="Address" /> should be changed to the default shipping address.</param>
        public static void EditMemberAccountAddress(CustomerContact customerContact, Address address, bool isDefaultBillingAddress, bool isDefaultShippingAddress)
        {
            if (customerContact == null)
                return;

            // The address must already belong to this contact; an id from another contact matches
            // nothing and the edit is silently skipped.
            var customerAddress = customerContact.ContactAddresses.FirstOrDefault(x => x.PrimaryKeyId.HasValue && x.PrimaryKeyId.Value == address.AddressId);
            if (customerAddress == null)
                return;

            // The address is marked for update before its fields change, and nothing is written
            // until the save below.
            customerContact.UpdateContactAddress(customerAddress);

            UpdateCustomerAddress(customerContact, customerAddress, address, isDefaultBillingAddress, isDefaultShippingAddress);

            customerContact.SaveChanges();
        }

        /// <summary>
        /// Gets the <see cref="Address" /> by id of the authenticated user
        /// </summary>
        /// <param name="addressId">The id of the address.</param>
        /// <returns>
        /// The <see cref="Address" />
        /// </returns>
        public Address GetAddress(Guid addressId)
        {
            return GetMemberAccountAddress(_customerContact, addressId);
        }

        /// <summary>
        /// Gets the <see cref="Address"/> by id of the supplied <see cref="CustomerContact" />
        /// </summary>
        /// <param name="customerContact">The customer contact.</param>
        /// <param name="addressId">The id of the address.</param>
        /// <returns>
        /// The <see cref="Address" />
        /// </returns>
        public static Address GetMemberAccountAddress(CustomerContact customerContact, Guid addressId)
        {
            if (customerContact == null)
                return null;

            var address = customerContact.ContactAddresses.FirstOrDefault(x => x.PrimaryKeyId.HasValue && x.PrimaryKeyId.Value == addressId);

            if (address == null)
                return null;

            var result = new Address(address);

            // The default flags are derived from the contact's preferred ids at read time, not
            // stored on the address.
            result.IsDefaultBillingAddress =
                customerContact.PreferredBillingAddressId.HasValue && customerContact.PreferredBillingAddressId.Value == result.AddressId;

            result.IsDefaultShippingAddress =
                customerContact.PreferredShippingAddressId.HasValue && customerContact.PreferredShippingAddressId.Value == result.AddressId;

            return result;
        }
    }
}
