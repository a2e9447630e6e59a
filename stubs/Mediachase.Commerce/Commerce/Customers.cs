// Stand-in for the commerce host library (Mediachase.Commerce.Customers, .Customers.Profile): contacts, addresses, organizations, the customer context and the profile wrapper.
using System;
using System.Linq;
using System.Web.Profile;
using System.Web.Security;
using Mediachase.BusinessFoundation.Data;
using Mediachase.Commerce.Security;

namespace Mediachase.Commerce.Customers
{
    public enum CustomerAddressTypeEnum
    {
        Public = 1,
        Shipping = 2,
        Billing = 4
    }

    public class CustomerAddress : EntityObject
    {
        public PrimaryKeyId AddressId => PrimaryKeyId.GetValueOrDefault();

        public CustomerAddressTypeEnum AddressType { get => GetValue<CustomerAddressTypeEnum>("AddressType"); set => this["AddressType"] = value; }
        public string Name { get => GetValue<string>("Name"); set => this["Name"] = value; }
        public string FirstName { get => GetValue<string>("FirstName"); set => this["FirstName"] = value; }
        public string LastName { get => GetValue<string>("LastName"); set => this["LastName"] = value; }
        public string OrganizationName { get => GetValue<string>("OrganizationName"); set => this["OrganizationName"] = value; }
        public string Line1 { get => GetValue<string>("Line1"); set => this["Line1"] = value; }
        public string Line2 { get => GetValue<string>("Line2"); set => this["Line2"] = value; }
        public string City { get => GetValue<string>("City"); set => this["City"] = value; }
        public string State { get => GetValue<string>("State"); set => this["State"] = value; }
        public string PostalCode { get => GetValue<string>("PostalCode"); set => this["PostalCode"] = value; }
        public string CountryCode { get => GetValue<string>("CountryCode"); set => this["CountryCode"] = value; }
        public string CountryName { get => GetValue<string>("CountryName"); set => this["CountryName"] = value; }
        public string Email { get => GetValue<string>("Email"); set => this["Email"] = value; }
        public string DaytimePhoneNumber { get => GetValue<string>("DaytimePhoneNumber"); set => this["DaytimePhoneNumber"] = value; }

        public static CustomerAddress CreateForApplication(Guid applicationId)
        {
            throw new NotImplementedException();
        }

        public void Delete()
        {
            throw new NotImplementedException();
        }
    }

    public class CustomerContact : EntityObject
    {
        public string FirstName { get => GetValue<string>("FirstName"); set => this["FirstName"] = value; }
        public string LastName { get => GetValue<string>("LastName"); set => this["LastName"] = value; }
        public string FullName { get => GetValue<string>("FullName"); set => this["FullName"] = value; }
        public string Email { get => GetValue<string>("Email"); set => this["Email"] = value; }
        public string CustomerGroup { get => GetValue<string>("CustomerGroup"); set => this["CustomerGroup"] = value; }
        public string RegistrationSource { get => GetValue<string>("RegistrationSource"); set => this["RegistrationSource"] = value; }
        public DateTime Created { get => GetValue<DateTime>("Created"); set => this["Created"] = value; }
        public DateTime? LastOrder { get => GetValue<DateTime?>("LastOrder"); set => this["LastOrder"] = value; }
        public PrimaryKeyId? OwnerId { get => GetValue<PrimaryKeyId?>("OwnerId"); set => this["OwnerId"] = value; }
        public PrimaryKeyId? PreferredBillingAddressId { get => GetValue<PrimaryKeyId?>("PreferredBillingAddressId"); set => this["PreferredBillingAddressId"] = value; }
        public PrimaryKeyId? PreferredShippingAddressId { get => GetValue<PrimaryKeyId?>("PreferredShippingAddressId"); set => this["PreferredShippingAddressId"] = value; }

        /// <summary>The organization the contact belongs to (null if none).</summary>
        public Organization ContactOrganization { get; set; }

        public CustomerAddress[] ContactAddresses { get; set; } = new CustomerAddress[0];

        /// <summary>The contact address whose key is PreferredBillingAddressId; setting it sets that id.</summary>
        public CustomerAddress PreferredBillingAddress
        {
            get { return FindAddress(PreferredBillingAddressId); }
            set { PreferredBillingAddressId = value == null ? null : value.PrimaryKeyId; }
        }

        /// <summary>The contact address whose key is PreferredShippingAddressId; setting it sets that id.</summary>
        public CustomerAddress PreferredShippingAddress
        {
            get { return FindAddress(PreferredShippingAddressId); }
            set { PreferredShippingAddressId = value == null ? null : value.PrimaryKeyId; }
        }

        private CustomerAddress FindAddress(PrimaryKeyId? id)
        {
            return id.HasValue && ContactAddresses != null ? ContactAddresses.FirstOrDefault(a => a.PrimaryKeyId == id) : null;
        }

        public static CustomerContact CreateInstance(MembershipUser user)
        {
            throw new NotImplementedException();
        }

        public void AddContactAddress(CustomerAddress address)
        {
            throw new NotImplementedException();
        }

        public void UpdateContactAddress(CustomerAddress address)
        {
            throw new NotImplementedException();
        }

        public CustomerContact SaveChanges()
        {
            throw new NotImplementedException();
        }
    }

    public class Organization : EntityObject
    {
        public string Name { get => GetValue<string>("Name"); set => this["Name"] = value; }
        public string BusinessCategory { get => GetValue<string>("BusinessCategory"); set => this["BusinessCategory"] = value; }
        public PrimaryKeyId? PrimaryContactId { get => GetValue<PrimaryKeyId?>("PrimaryContactId"); set => this["PrimaryContactId"] = value; }

        public CustomerContact[] Contacts { get; set; } = new CustomerContact[0];

        public void SaveChanges()
        {
            throw new NotImplementedException();
        }
    }

    public class CustomerContext
    {
        private static readonly CustomerContext _current = new CustomerContext();

        public static CustomerContext Current
        {
            get { return _current; }
        }

        /// <summary>The signed-in user's contact; null when anonymous.</summary>
        public CustomerContact CurrentContact
        {
            get
            {
                var user = SecurityContext.Current.CurrentUser;
                return user == null ? null : GetContactForUser(user);
            }
        }

        /// <summary>The contact's key: the member's key, or the anonymous visitor's.</summary>
        public Guid CurrentContactId
        {
            get { return SecurityContext.Current.CurrentUserId; }
        }

        public string CurrentContactName
        {
            get { throw new NotImplementedException(); }
        }

        public CustomerContact GetContactById(Guid contactId)
        {
            throw new NotImplementedException();
        }

        public CustomerContact GetContactForUser(MembershipUser user)
        {
            throw new NotImplementedException();
        }

        public MembershipUser GetUserForContactId(PrimaryKeyId contactId)
        {
            throw new NotImplementedException();
        }
    }
}

namespace Mediachase.Commerce.Customers.Profile
{
    /// <summary>Profile of a commerce customer; State 1 = pending activation, 3 = inactive.</summary>
    public class CustomerProfileWrapper : ProfileBase
    {
        public int State { get; set; }
    }
}
