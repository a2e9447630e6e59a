// Stand-in for the commerce host library (Mediachase.Commerce.Customers, .Customers.Profile): contacts, addresses, organizations, the customer context and the profile wrapper.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Profile;
using System.Web.Security;
using Mediachase.BusinessFoundation.Data;
using Mediachase.Commerce.Security;
using Mediachase.Data.Provider;

namespace Mediachase.Commerce.Customers
{
    public enum CustomerAddressTypeEnum
    {
        Public = 1,
        Shipping = 2,
        Billing = 4
    }

    /// <summary>An address of a contact (meta class "Address"; ContactId is the contact's key).</summary>
    public class CustomerAddress : EntityObject
    {
        internal const string ClassName = "Address";

        public CustomerAddress()
        {
            MetaClassName = ClassName;
        }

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

        internal PrimaryKeyId? ContactId { get => GetValue<PrimaryKeyId?>("ContactId"); set => this["ContactId"] = value; }

        /// <summary>A new, unsaved address with a new key; it is stored with the contact it is added to.</summary>
        public static CustomerAddress CreateForApplication(Guid applicationId)
        {
            return new CustomerAddress { PrimaryKeyId = Guid.NewGuid() };
        }

        /// <summary>Removes the stored address at once.</summary>
        public void Delete()
        {
            if (PrimaryKeyId.HasValue) EntityStore.Delete(ClassName, (Guid)PrimaryKeyId.Value);
        }
    }

    /// <summary>A customer (meta class "Contact"). A member's contact has the member's key (MembershipUser.ProviderUserKey);
    /// OwnerId is the key of the contact's organization.</summary>
    public class CustomerContact : EntityObject
    {
        internal const string ClassName = "Contact";

        private readonly List<CustomerAddress> _changedAddresses = new List<CustomerAddress>();
        private Organization _organization;

        public CustomerContact()
        {
            MetaClassName = ClassName;
        }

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

        /// <summary>The organization whose key is OwnerId (null if none).</summary>
        public Organization ContactOrganization
        {
            get
            {
                var ownerId = OwnerId;
                if (!ownerId.HasValue) return null;
                if (_organization == null || _organization.PrimaryKeyId != ownerId)
                {
                    _organization = EntityStore.Load<Organization>(Organization.ClassName, (Guid)ownerId.Value);
                }
                return _organization;
            }
        }

        /// <summary>The contact's addresses, as loaded plus those added since.</summary>
        public CustomerAddress[] ContactAddresses { get; internal set; } = new CustomerAddress[0];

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

        /// <summary>A new, unsaved contact for the member: the member's key and e-mail, created now.</summary>
        public static CustomerContact CreateInstance(MembershipUser user)
        {
            if (user == null) throw new ArgumentNullException("user");
            return new CustomerContact { PrimaryKeyId = (Guid)user.ProviderUserKey, Email = user.Email, Created = DateTime.UtcNow };
        }

        /// <summary>Adds the address to the contact; it is stored by SaveChanges.</summary>
        public void AddContactAddress(CustomerAddress address)
        {
            if (address == null) throw new ArgumentNullException("address");
            address.ContactId = PrimaryKeyId;
            ContactAddresses = ContactAddresses.Concat(new[] { address }).ToArray();
            MarkChanged(address);
        }

        /// <summary>Marks one of the contact's addresses as changed; it is stored by SaveChanges.</summary>
        public void UpdateContactAddress(CustomerAddress address)
        {
            if (address == null) throw new ArgumentNullException("address");
            MarkChanged(address);
        }

        /// <summary>Stores the contact and its added or changed addresses; returns the contact as stored.</summary>
        public CustomerContact SaveChanges()
        {
            if (!PrimaryKeyId.HasValue) PrimaryKeyId = Guid.NewGuid();
            using (var scope = new TransactionScope())
            {
                EntityStore.Save(this);
                foreach (var address in _changedAddresses)
                {
                    address.ContactId = PrimaryKeyId;
                    EntityStore.Save(address);
                }
                scope.Complete();
            }
            _changedAddresses.Clear();
            return Load((Guid)PrimaryKeyId.Value);
        }

        private void MarkChanged(CustomerAddress address)
        {
            if (!address.PrimaryKeyId.HasValue) address.PrimaryKeyId = Guid.NewGuid();
            if (!_changedAddresses.Contains(address)) _changedAddresses.Add(address);
        }

        /// <summary>The stored contact with its addresses, or null.</summary>
        internal static CustomerContact Load(Guid key)
        {
            var contact = EntityStore.Load<CustomerContact>(ClassName, key);
            if (contact != null) contact.LoadAddresses();
            return contact;
        }

        internal void LoadAddresses()
        {
            ContactAddresses = EntityStore.ListWhere<CustomerAddress>(CustomerAddress.ClassName, "ContactId", PrimaryKeyId).ToArray();
        }
    }

    /// <summary>A company (meta class "Organization"); its contacts are those whose OwnerId is its key. Two instances
    /// of the same stored organization are equal.</summary>
    public class Organization : EntityObject
    {
        internal const string ClassName = "Organization";

        private CustomerContact[] _contacts;

        public Organization()
        {
            MetaClassName = ClassName;
        }

        public string Name { get => GetValue<string>("Name"); set => this["Name"] = value; }
        public string BusinessCategory { get => GetValue<string>("BusinessCategory"); set => this["BusinessCategory"] = value; }
        public PrimaryKeyId? PrimaryContactId { get => GetValue<PrimaryKeyId?>("PrimaryContactId"); set => this["PrimaryContactId"] = value; }

        /// <summary>The stored contacts of the organization (read once per instance).</summary>
        public CustomerContact[] Contacts
        {
            get
            {
                if (_contacts == null)
                {
                    var contacts = PrimaryKeyId.HasValue ? EntityStore.ListWhere<CustomerContact>(CustomerContact.ClassName, "OwnerId", PrimaryKeyId) : new List<CustomerContact>();
                    contacts.ForEach(c => c.LoadAddresses());
                    _contacts = contacts.ToArray();
                }
                return _contacts;
            }
        }

        /// <summary>Stores the organization's properties.</summary>
        public void SaveChanges()
        {
            if (!PrimaryKeyId.HasValue) PrimaryKeyId = Guid.NewGuid();
            EntityStore.Save(this);
        }

        public override bool Equals(object obj)
        {
            var other = obj as Organization;
            return other != null && other.PrimaryKeyId.HasValue && other.PrimaryKeyId == PrimaryKeyId;
        }

        public override int GetHashCode()
        {
            return PrimaryKeyId.GetHashCode();
        }

        public static bool operator ==(Organization left, Organization right)
        {
            return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
        }

        public static bool operator !=(Organization left, Organization right)
        {
            return !(left == right);
        }
    }

    public class CustomerContext
    {
        private static readonly CustomerContext _current = new CustomerContext();

        public static CustomerContext Current
        {
            get { return _current; }
        }

        /// <summary>The signed-in user's contact; null when anonymous or when the member has no contact.</summary>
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

        /// <summary>The full name of the current contact, or null when there is none.</summary>
        public string CurrentContactName
        {
            get
            {
                var contact = CurrentContact;
                return contact == null ? null : contact.FullName;
            }
        }

        /// <summary>The stored contact with this key, or null.</summary>
        public CustomerContact GetContactById(Guid contactId)
        {
            return CustomerContact.Load(contactId);
        }

        /// <summary>The member's contact (the contact with the member's key), or null.</summary>
        public CustomerContact GetContactForUser(MembershipUser user)
        {
            return user == null ? null : CustomerContact.Load((Guid)user.ProviderUserKey);
        }

        /// <summary>The member whose key is the contact's key, or null.</summary>
        public MembershipUser GetUserForContactId(PrimaryKeyId contactId)
        {
            return Membership.GetUser((Guid)contactId);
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
