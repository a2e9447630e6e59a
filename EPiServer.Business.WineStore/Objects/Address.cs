/*
 * Holds a customer address in a serializable form used during checkout, copied from a commerce
 * CustomerAddress and converted to an OrderAddress for shipments. ValidationResults checks a fixed
 * set of mandatory properties by reflection, adding a format check for the email and a lookup for
 * the country code, and IsValid reduces those results to one flag. Both validation members
 * recompute everything on every read, so the properties can be edited freely between checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EPiServer.Core;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Managers;

namespace EPiServer.Business.WineStore.Objects
{
	[Serializable]
	public class Address
	{
        #region Constructor
        public Address()
        { }

        public Address(CustomerAddress address)
        {
            // A null source leaves every property at its default, including an empty AddressId.
            if (address == null)
                return;

            // AddressId is rebuilt from the source id's string form, so that string must parse as
            // a Guid.
            this.AddressId = new Guid(address.AddressId.ToString());
            this.Title = address.Name;
            this.FirstName = address.FirstName;
            this.LastName = address.LastName;
            // Company is filled from OrganizationName here but is not copied back by
            // ToOrderAddress.
            this.Company = address.OrganizationName;
            this.Email = address.Email;
            this.PhoneNumber = address.DaytimePhoneNumber;
            this.CountryCode = address.CountryCode;
            this.CountryName = address.CountryName;
            this.PostalCode = address.PostalCode;
            this.Line1 = address.Line1;
            this.Line2 = address.Line2;
            this.Town = address.City;
            this.County = address.State;
        }

        #endregion

        #region Public Method

        //Convert customer address to order shippment address object
        public OrderAddress ToOrderAddress()
        {
            // AddressId, Company and the two default-address flags are not carried into the
            // OrderAddress.
            return new OrderAddress
            {
                Name = this.Title,
                Email = this.Email,
                Line1 = this.Line1,
                Line2 = this.Line2,
                City = this.Town,
                FirstName = this.FirstName,
                LastName = this.LastName,
                CountryName = this.CountryName,
                State = this.County,
                DaytimePhoneNumber = this.PhoneNumber,
                PostalCode = this.PostalCode,
                CountryCode = this.CountryCode
            };
        }
		/// <summary>
		/// Gets the validation results.
		/// </summary>
		/// <value>The validation results.</value>
		public IEnumerable<ValidateAddressResult> ValidationResults
		{
			get
			{
				List<ValidateAddressResult> results = new List<ValidateAddressResult>();
				// These strings are looked up as property names by reflection, so renaming a
				// property means changing its entry here; Company, CountryName, Line2 and County
				// are not checked.
				string[] mandatoryFields = new string[]{
					"Title",
					"FirstName", 
					"LastName", 
					"Email", 
					"PhoneNumber", 
					"CountryCode", 
					"PostalCode", 
					"Line1", 
					"Town"
				};

				var addressType = typeof(Address);
				foreach (string fieldName in mandatoryFields)
				{
					var property = addressType.GetProperty(fieldName);
					// Null values and values made only of whitespace both count as empty after the
					// trim.
					var fieldValue = property.GetValue(this, null) == null ? string.Empty : property.GetValue(this, null).ToString().Trim();
					if (string.IsNullOrEmpty(fieldValue))
					{
						// An empty mandatory field yields one invalid result and skips the email
						// and country checks.
						results.Add(new ValidateAddressResult
						{
							IsValid = false,
							FieldName = property.Name,
							Message = LanguageManager.Instance.Translate("/WineStore/CheckOut/AddressStep/MandatoryFieldMessage")
						});
					}
					else
					{
						//validate email address
						if (property.Name.Equals("Email", StringComparison.OrdinalIgnoreCase))
						{
							// An email longer than StoreConstants.EmailMaxLength or not matching
							// the regex gets one invalid result, and continue then skips adding a
							// valid entry for it.
							if (fieldValue.Length > StoreConstants.EmailMaxLength || (!StoreConstants.EmailValidationRegex.IsMatch(fieldValue)))
							{
								results.Add(new ValidateAddressResult
								{
									IsValid = false,
									FieldName = property.Name,
									Message = LanguageManager.Instance.Translate("/WineStore/CheckOut/AddressStep/InvalidEmailAddress")
								});
								continue;
							}
						}

						if (property.Name.Equals("CountryCode", StringComparison.OrdinalIgnoreCase))
						{
							// A code with no matching country row is reported invalid; every read
							// of ValidationResults or IsValid repeats this lookup.
							var countries = CountryManager.GetCountry(CountryCode, false);
							if (countries.Country.Count == 0)
							{
								results.Add(new ValidateAddressResult
								{
									IsValid = false,
									FieldName = "CountryCode",
									Message = LanguageManager.Instance.Translate("/WineStore/CheckOut/AddressStep/InvalidCountryCode")
								});
							}
							else
							{
								results.Add(new ValidateAddressResult
								{
									IsValid = true,
									FieldName = property.Name,
									Message = string.Empty
								});
							}
						}
						else
						{
							results.Add(new ValidateAddressResult
							{
								IsValid = true,
								FieldName = property.Name,
								Message = string.Empty
							});
						}
					}
				}
				// Each mandatory field contributes exactly one result, valid or not, so the list
				// always holds nine entries.
				return results;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
		public bool IsValid
		{
			get
			{
				// True only when none of the nine results is invalid; for example, a blank Town
				// alone makes it false.
				return ValidationResults.Where(v => !v.IsValid).Count() == 0;
			}
		}
		#endregion

		#region Properties

		public Guid AddressId { get; set; }
		public string Title { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Company { get; set; }
		public string Email { get; set; }
		public string PhoneNumber { get; set; }
		public string CountryCode { get; set; }
		public string CountryName { get; set; }
		public string PostalCode { get; set; }
		public string Line1 { get; set; }
		public string Line2 { get; set; }
		public string Town { get; set; }
		public string County { get; set; }
		/// <summary>
		/// These flags are not set by the CustomerAddress constructor and are not part of
		/// validation.
		/// </summary>
		public bool IsDefaultBillingAddress { get; set; }
		public bool IsDefaultShippingAddress { get; set; }
		#endregion
	}
}
