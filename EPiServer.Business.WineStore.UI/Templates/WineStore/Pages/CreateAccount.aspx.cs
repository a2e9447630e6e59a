using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer.Core;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Controllers;
using Mediachase.Commerce.Customers;
using System.Web.Security;
using EPiServer.Business.WineStore.Helpers;
using Mediachase.Commerce.Website;
using EPiServer.Business.Commerce;
using Mediachase.Commerce.Security;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    /// <summary>
    /// To handle register action
    /// </summary>
    public partial class CreateAccount : EPiServer.Business.Commerce.PageBase
    {
        #region Field
        /// <summary>
        /// The upper bound used by PasswordValid and shown in the password format error message.
        /// </summary>
        protected const int PasswordMaxLength = 64;
        private string _passwordFormatErrorMessage;

        #endregion

        /// <summary>
        /// Gets Login Advertise Image URL
        /// </summary>
        protected string LoginAdvertiseImage
        {
            get
            {
                PageData startPage = DataFactory.Instance.GetPage(PageReference.StartPage);
                PropertyData property = startPage.Property["LoginAdvertiseImage"];
                if (property == null || property.IsNull)
                {
                    return string.Empty;
                }
                // A non-string property value gives an empty string rather than an exception.
                return (property.Value as string) ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets PasswordHint
        /// </summary>
        protected string PasswordHint
        {
            get
            {
                return string.Format(LanguageManager.Instance.Translate("/WineStore/register/passwordhint"), Membership.MinRequiredPasswordLength);
            }
        }

        protected string PasswordFormatErrorMessage
        {
            get
            {
                // Built on first use and reused for the rest of the request.
                if (string.IsNullOrEmpty(_passwordFormatErrorMessage))
                {
                    _passwordFormatErrorMessage = string.Format(
                        LanguageManager.Instance.Translate("/WineStore/register/invalidpasswordformat")
                        , Membership.MinRequiredPasswordLength, PasswordMaxLength);
                }

                return _passwordFormatErrorMessage;
            }
        }

        /// <summary>
        /// Gets the finish destination page URL.
        /// </summary>
        /// <value>The finish destination page URL.</value>
        protected string FinishDestinationPageUrl
        {
            get
            {
                return PageReference.StartPage.GetFriendlyPageLink();
            }
        }

        /// <summary>
        /// Gets the term and condition page URL.
        /// </summary>
        /// <value>The terms and conditions page URL.</value>
        protected string TermsAndConditionsPageUrl
        {
            get
            {
                PageReference termsAndConditionsReference = CurrentPage["TermsAndConditionsPageLink"] as PageReference;
                if (termsAndConditionsReference == null)
                {
                    return PageReference.StartPage.GetFriendlyPageLink();
                }
                return termsAndConditionsReference.GetFriendlyPageLink();
            }
        }

        /// <summary>
        /// Gets the value of the text box to the container of creat user step 1.
        /// </summary>
        /// <param name="textBoxId">The text box Id.</param>
        /// <returns>The value of the text box.</returns>
        private string GetTextBoxValue(string textBoxId)
        {
            // Controls live inside the wizard step template, so they are found through its
            // container, not the page.
            TextBox textBox = CreateUserWizardStep1.ContentTemplateContainer.FindControl(textBoxId) as TextBox;
            if (textBox != null)
            {
                return textBox.Text;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the client Id by the control name.
        /// </summary>
        /// <param name="controlName">The control name.</param>
        /// <returns>The client Id.</returns>
        protected string GetClientId(string controlName)
        {
            Control control = CreateUserWizardStep1.ContentTemplateContainer.FindControl(controlName);
            if (control == null)
            {
                return string.Empty;
            }
            return control.ClientID;
        }

        /// <summary>
        /// Gets the client name of the control by the control name.
        /// </summary>
        /// <param name="controlName">The control name.</param>
        /// <returns>The client name of the control.</returns>
        protected string GetClientName(string controlName)
        {
            Control control = CreateUserWizardStep1.ContentTemplateContainer.FindControl(controlName);
            if (control == null)
            {
                return string.Empty;
            }
            // UniqueID is the form field name, which is needed to read the posted value from
            // Request.Form.
            return control.UniqueID;
        }

        /// <summary>
        /// Handles the Load event of the page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Signed-in users never see registration; they are sent to the start page.
            if (HttpContext.Current != null && HttpContext.Current.Request.IsAuthenticated)
            {
                Response.Redirect(PageReference.StartPage.GetFriendlyPageLink());
            }
            if (!IsPostBack)
            {
                // Binds only on the first GET, so posted values are not overwritten by a rebind.
                this.DataBind();
            }
        }

        /// <summary>
        /// Show different messages in create account page
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event argument</param>
        protected void CreatedUserError(object sender,
            System.Web.UI.WebControls.CreateUserErrorEventArgs e)
        {
            switch (e.CreateUserError)
            {
                // Each case shows a label from the template; the labels must exist, or FindControl
                // returns null and setting Visible throws.
                case System.Web.Security.MembershipCreateStatus.DuplicateEmail:

                    Control lblEmailDuplicatedError = CreateUserWizardStep1.ContentTemplateContainer.FindControl("lblEmailDuplicatedError");
                    lblEmailDuplicatedError.Visible = true;
                    break;
                case System.Web.Security.MembershipCreateStatus.DuplicateUserName:

                    Control lblUserNameDuplicatedError = CreateUserWizardStep1.ContentTemplateContainer.FindControl("lblUserNameDuplidatedError");
                    lblUserNameDuplicatedError.Visible = true;
                    break;
                case System.Web.Security.MembershipCreateStatus.InvalidPassword:

                    // The "as Label" cast gives null if the control is not a Label, which then
                    // throws on use.
                    Label lblInvalidPasswordError = CreateUserWizardStep1.ContentTemplateContainer.FindControl("lblInvalidPasswordError") as Label;
                    lblInvalidPasswordError.Text = PasswordFormatErrorMessage;
                    lblInvalidPasswordError.Visible = true;
                    break;
                default:

                    // Any other status is passed through as its enum name in the general error
                    // text.
                    Label lblGeneralError = CreateUserWizardStep1.ContentTemplateContainer.FindControl("lblGeneralError") as Label;
                    lblGeneralError.Text = string.Format(
                        LanguageManager.Instance.Translate("/WineStore/validation/generalerror")
                        ,e.CreateUserError);
                    lblGeneralError.Visible = true;
                    break;
            }
        }
        
        /// <summary>
        /// Validates the selected title before the user is created
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">Event arguments</param>
        public void CreatingUser(object sender, LoginCancelEventArgs e)
        {
            // The title is read straight from the posted form, because the combo box is not a
            // server control.
            string title = Request.Form["titleComboBox"];
            if (!IsValidTitle(title))
            {
                // Cancelling here stops the wizard before any membership user is created.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handle logic when user click to register button
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event argument</param>
        public void CreatedUser(object sender, EventArgs e)
        {
            // Runs after the membership user exists; the user is looked up again by name to get a
            // MembershipUser.
            string userName = GetTextBoxValue("UserName");
            MembershipUser user = Membership.GetUser(userName);
            RoleHelper roleHelper = new RoleHelper();
            // Roles and the customer contact are set up before sign-in, so the first authenticated
            // request already finds them.
            roleHelper.AssignRolesToUser(user);
            CreateCustomerContact(user);
            // A session cookie only; false means it is not kept after the browser closes.
            FormsAuthentication.SetAuthCookie(userName, false);

            // A four-digit code from 1000 to 9999 is kept in session and sent in the newsletter
            // mail.
            string captcha = GetSecureRandomNumber(1000, 9999).ToString();
            Session["captcha"] = captcha;

            string newsletterFieldName = GetClientName("newletterCheckBox");
            // Browsers post "on" for a ticked checkbox with no value attribute; a missing field
            // means it was not ticked.
            if (!string.IsNullOrEmpty(newsletterFieldName) && Request.Form[newsletterFieldName] != null && Request.Form[newsletterFieldName] == "on")
            {
                RegisterMailController registerMailController = new RegisterMailController();
                // The third argument is the list name, and the last is a GUID made from the email
                // address.
                registerMailController.RegisterEmail(GetTextBoxValue("Email"), captcha, "Newsletter", RegisterMailController.StringToGuid(GetTextBoxValue("Email")).ToString());
            }
        }

        /// <summary>
        /// Gets a cryptographically strong random number in the range [minValue, maxValue).
        /// </summary>
        private static int GetSecureRandomNumber(int minValue, int maxValue)
        {
            // Four random bytes give an unsigned 32-bit value, which is then reduced into the
            // range.
            byte[] buffer = new byte[4];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(buffer);
            }
            uint value = BitConverter.ToUInt32(buffer, 0);
            // The modulo maps the value into range, with a very small bias. Example: for 1000 and
            // 9999 the span is 8999, so 4000000000 % 8999 = 4254 gives 5254.
            return minValue + (int)(value % (uint)(maxValue - minValue));
        }

        private bool IsValidTitle(string title)
        {
            // Only the translated Mrs and Mr strings are accepted, so the posted value must match
            // the option text of the current language.
            List<string> titles = new List<string>
            {
                Translate("/WineStore/register/titleMrsOption"),Translate("/WineStore/register/titleMrOption")
            };
            return titles.Contains(title);
        }

        /// <summary>
        /// Create new customer contact
        /// </summary>
        /// <param name="user">Membership user</param>
        private void CreateCustomerContact(MembershipUser user)
        {
            CustomerContact contact = CustomerContact.CreateInstance(user);
            contact.FirstName = GetTextBoxValue("FirstName");
            contact.LastName = GetTextBoxValue("LastName");
            // Records the host name and the site context of the sign-up.
            contact.RegistrationSource = string.Format("{0}, {1}", Request.Url.Host, SiteContext.Current.ToString());
            contact.Email = GetTextBoxValue("Email");
            // Stored as a custom contact field; it has already passed IsValidTitle.
            contact["Title"]= Request.Form["titleComboBox"];
            contact.SaveChanges();
        }

        /// <summary>
        /// Handle when check box checked.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="args">The <see cref="System.Web.UI.WebControls.ServerValidateEventArgs"/> instance containing the event data.</param>
        protected void CheckboxChecked(object source, ServerValidateEventArgs args)
        {
            CheckBox chkTermAndCondition = CreateUserWizardStep1.ContentTemplateContainer.FindControl("TermAndConditionCheckBox") as CheckBox;
            // The terms checkbox must be ticked before the account can be created.
            args.IsValid = chkTermAndCondition.Checked;
        }

        /// <summary>
        /// Validates the format of the email.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="args">The <see cref="ServerValidateEventArgs"/> instance containing the event data.</param>
        protected void EmailValid(object source, ServerValidateEventArgs args)
        {
            string email = args.Value;
            // Empty input fails, and so does input over 255 characters, before the regex ever
            // runs.
            args.IsValid = !string.IsNullOrEmpty(email) && email.Length <= StoreConstants.EmailMaxLength && StoreConstants.EmailValidationRegex.IsMatch(email);
        }

        /// <summary>
        /// Passwords the valid.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="args">The <see cref="System.Web.UI.WebControls.ServerValidateEventArgs"/> instance containing the event data.</param>
        protected void PasswordValid(object source, ServerValidateEventArgs args)
        {
            string password = args.Value;
            // The length must be from the membership minimum up to 64, both ends included.
            args.IsValid = !string.IsNullOrEmpty(password) && Membership.MinRequiredPasswordLength <= password.Length && password.Length <= PasswordMaxLength;
        }
    }
}
