/*
 * Answers two questions about the current customer contact: whether it belongs to an organization,
 * and whether it is that organization's primary contact while a user is present in
 * SecurityContext.
 */
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Security;

namespace EPiServer.Business.WineStore.Helpers
{
    public sealed class ProfileHelper
    {
        private ProfileHelper()
        {
        }

        public static bool IsCompanyAdmin
        {
            get
            {
                if (CustomerContext.Current != null)
                {
                    CustomerContact contact = CustomerContext.Current.CurrentContact;
                    // All four conditions must hold: a current user, a contact, an organization,
                    // and the organization's PrimaryContactId equal to the contact's own key.
                    if (SecurityContext.Current.CurrentUser != null &&
                        contact != null &&
                        contact.ContactOrganization != null &&
                        contact.ContactOrganization.PrimaryContactId == contact.PrimaryKeyId)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static bool IsCompanyAccount
        {
            get
            {
                // Unlike IsCompanyAdmin, this does not check SecurityContext; membership in any
                // organization is enough.
                if (CustomerContext.Current != null)
                {
                    CustomerContact contact = CustomerContext.Current.CurrentContact;
                    if (contact != null && contact.ContactOrganization != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
