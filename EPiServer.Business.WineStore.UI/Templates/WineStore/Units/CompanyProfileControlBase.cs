using Mediachase.Commerce.Orders.Dto;
using EPiServer.Business.Commerce;
using System.Web.Security;
using EPiServer.Business.WineStore.Helpers;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Managers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units
{
    /// <summary>
    /// Base for company profile controls; it exposes the contact's organization fields and the
    /// country list.
    /// </summary>
    public class CompanyProfileControlBase : MyProfileControlBase
    {
        /// <summary>
        /// Gets the countries.
        /// </summary>
        /// <value>The countries.</value>
        protected CountryDto.CountryDataTable Countries
        {
            get
            {
                // The country list is loaded again on each read.
                return CountryManager.GetCountries().Country;
            }
        }

        /// <summary>
        /// Gets the type of the business.
        /// </summary>
        /// <value>The type of the business.</value>
        protected string BusinessCategory
        {
            get
            {
                if (CurrentCustomerContact != null)
                {
                    // This assumes a contact always has an organization, because
                    // ContactOrganization is used without a null check.
                    return CurrentCustomerContact.ContactOrganization.BusinessCategory;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the name of the company.
        /// </summary>
        /// <value>The name of the company.</value>
        protected string CompanyName
        {
            get
            {
                if (CurrentCustomerContact != null)
                {
                    return CurrentCustomerContact.ContactOrganization.Name;
                }
                return string.Empty;
            }
        }
    }
}
