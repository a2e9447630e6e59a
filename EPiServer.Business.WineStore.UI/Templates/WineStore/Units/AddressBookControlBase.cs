/*
 * Gives address book controls the current customer's addresses and preferred billing and shipping
 * addresses, read from the CurrentCustomerContact of the base class. Each property returns null
 * when there is no contact, so the markup must handle null.
 */
using System;
using System.Linq;
using EPiServer.Business.Commerce;
using Mediachase.Commerce.Customers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units
{
    public class AddressBookControlBase : MyProfileControlBase
    {
        /// <summary>
        /// Gets a list of <see cref="CustomerAddress"/> object
        /// </summary>
        /// <returns></returns>
        protected System.Collections.Generic.IEnumerable<CustomerAddress> CustomerAddressList
        {
            get
            {
                if (CurrentCustomerContact == null)
                {
                    return null;
                }

                CustomerAddress[] contactAddresses = CurrentCustomerContact.ContactAddresses;
                // A contact with no addresses gives null, not an empty sequence.
                if (contactAddresses.Count() != 0)
                {
                    // False sorts before true on each key, so public addresses go last, billing
                    // ones just before them and shipping ones before those. An input of Public,
                    // Billing, Shipping comes out as Shipping, Billing, Public, and other types
                    // come first.
                    return contactAddresses.OrderBy(c => c.AddressType == CustomerAddressTypeEnum.Public).ThenBy(c => c.AddressType == CustomerAddressTypeEnum.Billing).ThenBy(c => c.AddressType == CustomerAddressTypeEnum.Shipping);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets default billing address of current Customer
        /// </summary>
        protected CustomerAddress DefaultBillingAddress
        {
            get
            {
                if (CurrentCustomerContact == null)
                {
                    return null;
                }

                return CurrentCustomerContact.PreferredBillingAddress;
            }
        }

        /// <summary>
        /// Gets default shipping address of current Customer
        /// </summary>
        protected CustomerAddress DefaultShippingAddress
        {
            get
            {
                if (CurrentCustomerContact == null)
                {
                    return null;
                }

                return CurrentCustomerContact.PreferredShippingAddress;
            }
        }

        /// <summary>
        /// Gets the HTML encoded string.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        protected string GetHtmlEncodedString(object source)
        {
            // Null becomes an empty string; any other value is converted with ToString and then
            // HTML-encoded.
            if (source == null)
            {
                return string.Empty;
            }
            return source.ToString().ToHtmlEncoded();
        }
    }
}
