using System;
using System.Web.Security;
using EPiServer.Business.WineStore.Helpers;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Website;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile
{
    /// <summary>
    /// Account form of a company member. With no MemberContact it creates a new member of the
    /// current user's company (a user with the e-mail address as user name, and its contact), then
    /// opens the edit member page; with MemberContact it updates that member's name and e-mail.
    /// </summary>
    public partial class MemberAccount : CompanyProfileControlBase
    {
        protected const int PasswordMaxLength = 64;

        /// <summary>
        /// The member being edited; set by the page during its init, so it is read from Load on.
        /// </summary>
        public CustomerContact MemberContact { get; set; }

        protected bool IsNewMember
        {
            get { return MemberContact == null; }
        }

        protected override void OnInit(EventArgs e)
        {
            // Hooked in OnInit so the handler is in place before postback events are raised.
            SaveButton.Click += SaveButton_Click;
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A password is only chosen when the member is created.
            PasswordPanel.Visible = IsNewMember;

            if (!IsPostBack && !IsNewMember)
            {
                FirstNameText.Text = MemberContact.FirstName;
                LastNameText.Text = MemberContact.LastName;
                EmailText.Text = MemberContact.Email;
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            string firstName = FirstNameText.Text.Trim();
            string lastName = LastNameText.Text.Trim();
            string email = EmailText.Text.Trim();

            MembershipUser user = IsNewMember ? null : CustomerContext.Current.GetUserForContactId(MemberContact.PrimaryKeyId.Value);
            string errorMessage = ValidateForm(firstName, lastName, email, user);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                ErrorMessage.Text = errorMessage;
                return;
            }

            if (IsNewMember)
            {
                MembershipCreateStatus status;
                user = Membership.CreateUser(email, PasswordText.Text, email, null, null, true, out status);
                if (status != MembershipCreateStatus.Success)
                {
                    ErrorMessage.Text = string.Format(Translate("/WineStore/validation/generalerror"), status);
                    return;
                }

                new RoleHelper().AssignRolesToUser(user);

                CustomerContact contact = CustomerContact.CreateInstance(user);
                contact.RegistrationSource = string.Format("{0}, {1}", Request.Url.Host, SiteContext.Current.ToString());
                // The member belongs to the company of the admin who creates it.
                contact.OwnerId = CurrentCustomerContact.ContactOrganization.PrimaryKeyId;
                contact = UpdateContact(contact, firstName, lastName, email);

                // The new member's addresses are added on the edit member page.
                var editMemberUrl = new UrlBuilder(GetPageLinkValueFromStartPage("EditMemberPage"));
                editMemberUrl.QueryCollection["contactid"] = contact.PrimaryKeyId.ToString();
                Response.Redirect(editMemberUrl.ToString());
                return;
            }

            if (user != null && !email.Equals(user.Email, StringComparison.OrdinalIgnoreCase))
            {
                user.Email = email;
                Membership.UpdateUser(user);
            }

            UpdateContact(MemberContact, firstName, lastName, email);
            // Redirecting to the same URL shows the saved values fresh.
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Returns the first error in the form, or null when it is valid.
        /// </summary>
        private string ValidateForm(string firstName, string lastName, string email, MembershipUser user)
        {
            if (string.IsNullOrEmpty(firstName) || string.IsNullOrEmpty(lastName) || string.IsNullOrEmpty(email))
            {
                return Translate("/WineStore/validation/required");
            }

            if (email.Length > StoreConstants.EmailMaxLength || !StoreConstants.EmailValidationRegex.IsMatch(email))
            {
                return Translate("/WineStore/register/invalidemailformat");
            }

            // Another account holding this address is a duplicate; the member's own address is
            // allowed.
            string userName = Membership.GetUserNameByEmail(email);
            if (!string.IsNullOrEmpty(userName) && (user == null || !user.UserName.Equals(userName, StringComparison.OrdinalIgnoreCase)))
            {
                return Translate("/WineStore/validation/duplicateemail");
            }

            if (IsNewMember && (PasswordText.Text.Length < Membership.MinRequiredPasswordLength || PasswordText.Text.Length > PasswordMaxLength))
            {
                return string.Format(Translate("/WineStore/register/invalidpasswordformat"), Membership.MinRequiredPasswordLength, PasswordMaxLength);
            }

            return null;
        }

        private CustomerContact UpdateContact(CustomerContact contact, string firstName, string lastName, string email)
        {
            contact.FirstName = firstName;
            contact.LastName = lastName;
            contact.FullName = string.Format(Translate("/WineStore/MyProfile/MySettings/FullNameFormat"), firstName, lastName);
            contact.Email = email;
            return contact.SaveChanges();
        }
    }
}
