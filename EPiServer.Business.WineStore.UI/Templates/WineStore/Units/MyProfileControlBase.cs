using System.Web.Security;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Security;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units
{
    /// <summary>
    /// Base for profile controls; it holds the signed-in membership user and customer contact.
    /// </summary>
    public class MyProfileControlBase : ControlBase
    {
        private CustomerContact _customerContact;
        /// <summary>
        /// The user is read once, when the control is created, not on each access.
        /// </summary>
        private MembershipUser _currentUser = SecurityContext.Current.CurrentUser;

        /// <summary>
        /// Gets the current membership user.
        /// </summary>
        /// <value>The current membership user.</value>
        protected MembershipUser CurrentMembershipUser
        {
            get
            {
                return _currentUser;
            }
        }

        /// <summary>
        /// Gets or sets the current customer contact.
        /// </summary>
        /// <value>The current customer contact.</value>
        public CustomerContact CurrentCustomerContact
        {
            get
            {
                // A contact set to null is looked up again from the customer context on the next
                // read.
                if (_customerContact == null)
                {
                    _customerContact = CustomerContext.Current.CurrentContact;
                }

                return _customerContact;
            }

            set
            {
                _customerContact = value;
            }
        }
    }
}
