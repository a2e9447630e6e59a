/*
 * Base for checkout controls, built on the shopping basket base. It gives the checkout service
 * URL, a link to the create account page taken from the start page, and the current contact's
 * preferred billing and shipping addresses wrapped as Address objects with country names filled
 * in. Country names come from a country table that is fetched once per control instance and
 * searched by code.
 */
using System;
using System.Linq;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Core;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Commerce.Orders.Managers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units
{
    public class CheckoutControlBase : ShoppingBasketControlBase
    {
        /// <summary>
        /// Gets the service URL.
        /// </summary>
        /// <value>The service URL.</value>
        protected string ServiceUrl
        {
            get
            {
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/CheckoutService.svc/");
            }
        }

        /// <summary>
        /// Cache behind Countries, filled on first access.
        /// </summary>
        private CountryDto _countries;

        /// <summary>
        /// Gets the countries.
        /// </summary>
        /// <value>The countries.</value>
        protected CountryDto Countries
        {
            get
            {
                if (_countries == null)
                {
                    _countries = CountryManager.GetCountries();
                }

                return this._countries;
            }
        }

        /// <summary>
        /// Gets the billing address.
        /// </summary>
        protected string BillingAddress
        {
            get
            {
                Address address = this.GetPreferredBillingAddress();
                if (address == null)
                {
                    // With no preferred billing address, the text "{}" (an empty object literal)
                    // is returned instead of a serialized address.
                    return "{}";
                }

                return address.ToSerializableString();
            }
        }

        /// <summary>
        /// Gets the create account URL.
        /// </summary>
        /// <value>The create account URL.</value>
        protected string CreateAccountURL
        {
            get
            {
                PageData startpage = DataFactory.Instance.GetPage(PageReference.StartPage);
                // The start page property is cast with as, so a missing or non-reference value
                // gives an empty URL.
                PageReference createAccountLink = startpage["CreateAccountPageLink"] as PageReference;
                if (createAccountLink == null)
                {
                    return string.Empty;
                }

                return createAccountLink.GetFriendlyPageLink();
            }
        }

        /// <summary>
        /// Gets the name of the country.
        /// </summary>
        /// <param name="countryCode">The country code.</param>
        /// <returns></returns>
        protected string GetCountryName(string countryCode)
        {
            // Matches the code exactly and case-sensitively, and an unknown code gives an empty
            // name. A string argument picks this overload over ControlBase's object overload, so
            // the name here is not HTML-encoded.
            CountryDto.CountryRow countryRow = this.Countries.Country.Where(c => c.Code.Equals(countryCode, StringComparison.InvariantCulture)).FirstOrDefault();
            if (countryRow == null)
            {
                return string.Empty;
            }

            return countryRow.Name;
        }

        /// <summary>
        /// Gets the preferred shipping address.
        /// </summary>
        /// <returns></returns>
        protected Address GetPreferredShippingAddress()
        {
            // Each link of the chain is checked, so a missing context, contact or preferred
            // address yields null.
            if (CustomerContext.Current != null && CustomerContext.Current.CurrentContact != null && CustomerContext.Current.CurrentContact.PreferredShippingAddress != null)
            {
                CustomerAddress preferredShippingAddress = CustomerContext.Current.CurrentContact.PreferredShippingAddress;
                // Wraps the customer address and adds the country name looked up from its
                // CountryCode.
                return new Address(preferredShippingAddress)
                {
                    CountryName = this.GetCountryName(preferredShippingAddress.CountryCode)
                };
            }

            return null;
        }

        /// <summary>
        /// Gets the preferred billing address.
        /// </summary>
        /// <returns></returns>
        protected Address GetPreferredBillingAddress()
        {
            if (CustomerContext.Current != null && CustomerContext.Current.CurrentContact != null && CustomerContext.Current.CurrentContact.PreferredBillingAddress != null)
            {
                CustomerAddress preferredBillingAddress = CustomerContext.Current.CurrentContact.PreferredBillingAddress;
                return new Address(preferredBillingAddress)
                {
                    CountryName = this.GetCountryName(preferredBillingAddress.CountryCode)
                };
            }

            return null;
        }
    }
}
