using System;
using System.Linq;
using System.Web.UI.WebControls;
using Mediachase.Commerce.Customers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile
{
    /// <summary>
    ///  This user control is for displaying member list on Corporate page
    /// </summary>
    public class MemberList : ControlBase
    {
        protected Repeater MemberListRepeater;

        /// <summary>
        /// Shows up to three members of the current contact's organisation. The repeater stays
        /// unbound when there is no organisation.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            var currentContact = CustomerContext.Current.CurrentContact;
            var organization = currentContact.ContactOrganization;

            // Only try to get members if the user belongs to an organisation
            if (organization != null && organization.Contacts != null)
            {

                // Get the three earliest created members
                var members = organization.Contacts
                    .OrderBy(contact => contact.Created)
                    .Take(3);

                MemberListRepeater.DataSource = members;
                MemberListRepeater.DataBind();
            }
        }
    }
}
