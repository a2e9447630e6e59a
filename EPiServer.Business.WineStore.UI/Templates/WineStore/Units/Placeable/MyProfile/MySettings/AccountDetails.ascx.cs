/*
 * Lets a signed-in customer edit their title, first and last name, email and, optionally, their
 * password. OnInit fills the title list, hooks up the custom validators and copies the stored
 * contact values into the fields; on a first request it also sets an anti-forgery cookie. The page
 * later calls UpdateAccountDetails, which checks that cookie, writes the membership data (password
 * and email), then writes the customer contact record, and finally issues a fresh token. Both
 * write steps run only when Page.IsValid, so page validation, which triggers the ServerValidate
 * handlers here, must run before the update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Helpers;
using Mediachase.BusinessFoundation.Data.Business;
using Mediachase.Commerce.Customers;
using Mediachase.Web.Console.BaseClasses;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MySettings
{
	public class AccountDetails : MyProfileControlBase
	{
		/// <summary>
		/// Upper bound for a new password; the lower bound comes from the membership provider's
		/// MinRequiredPasswordLength.
		/// </summary>
		protected const int PasswordMaxLength = 64;

		protected DropDownList TitleDropDownList;
		protected CustomValidator TitleCustomValidator;

		protected TextBox FirstNameText;
		protected RequiredFieldValidator RequiredFirstName;
		protected RegularExpressionValidator FirstNameHtmlAndScriptAreNotAllowed;

		protected TextBox LastNameText;
		protected RequiredFieldValidator RequiredLastName;
		protected RegularExpressionValidator LastNameHtmlAndScriptAreNotAllowed;

		protected TextBox EmailText;
		protected RequiredFieldValidator RequiredEmail;
		protected CustomValidator EmailCustomValidator;

		protected HtmlInputCheckBox ChangePasswordOption;

		protected TextBox CurrentPasswordText;
		protected CustomValidator CurrentPasswordCustomValidator;

		protected TextBox PasswordText;
		protected CustomValidator PasswordCustomValidator;

		protected TextBox ConfirmPasswordText;
		protected CustomValidator ConfirmPasswordCustomValidator;

		/// <summary>
		/// Built anew from two translated strings on each read, so the dropdown items and the title
		/// check both use the current language's wording.
		/// </summary>
		private List<string> TitleCollection
		{
			get
			{
				return new List<string> { Translate("/WineStore/MyProfile/MySettings/Mr"), Translate("/WineStore/MyProfile/MySettings/Ms") };
			}
		}

		public void UpdateAccountDetails()
		{
			// With a missing or invalid token cookie the call returns without saving anything and
			// without reporting an error.
			if (!AntiForgeryHelper.Instance.IsValid(CookieHelper.Get("AntiForgery")))
				return;

			UpdateMembershipInformation();
			UpdateCustomerContactInformation();
			// Replaces the token after each accepted submission, so the same cookie value does not
			// serve a later update.
			CookieHelper.Set("AntiForgery", AntiForgeryHelper.Instance.GenerateTokenKey());
		}

		protected override void OnInit(EventArgs e)
		{
			// Runs on every request, postbacks included. Post data is loaded after Init, so values
			// the user types replace the ones BindData puts in the fields, and the dropdown items
			// already exist when the posted selection is restored.
			DefaultSettings();
			BindData();
			if (!IsPostBack)
			{
				CookieHelper.Set("AntiForgery", AntiForgeryHelper.Instance.GenerateTokenKey());
			}
			base.OnInit(e);
		}

		private void DefaultSettings()
		{
			TitleDropDownList.DataSource = TitleCollection;
			TitleDropDownList.DataBind();

			TitleCustomValidator.ServerValidate += TitleCustomValidator_ServerValidate;
			EmailCustomValidator.ServerValidate += EmailCustomValidator_ServerValidate;
			CurrentPasswordCustomValidator.ServerValidate += CurrentPasswordCustomValidator_ServerValidate;
			PasswordCustomValidator.ServerValidate += PasswordCustomValidator_ServerValidate;
			ConfirmPasswordCustomValidator.ServerValidate += ConfirmPasswordCustomValidator_ServerValidate;
		}

		private void TitleCustomValidator_ServerValidate(object source, ServerValidateEventArgs args)
		{
			string title = TitleDropDownList.SelectedValue;

			// Rejects any posted value that is not one of the two translated titles, an empty
			// value included.
			if (string.IsNullOrEmpty(title) || !TitleCollection.Contains(title))
			{
				args.IsValid = false;

				TitleCustomValidator.ErrorMessage = Translate("/WineStore/MyProfile/MySettings/InvalidTitle");
			}
		}

		private void EmailCustomValidator_ServerValidate(object source, ServerValidateEventArgs args)
		{
			string email = EmailText.Text;

			// Length and format are checked first; the duplicate lookup runs only for an address
			// that passes both.
			if (email.Length > StoreConstants.EmailMaxLength || !StoreConstants.EmailValidationRegex.IsMatch(email))
			{
				args.IsValid = false;

				EmailCustomValidator.ErrorMessage = Translate("/WineStore/register/invalidemailformat");

				return;
			}

			string userName = Membership.GetUserNameByEmail(email);
			// The address counts as taken only when it belongs to a different user name, compared
			// case-insensitively, so a user who keeps their own address passes.
			if (!string.IsNullOrEmpty(userName) && !CurrentMembershipUser.UserName.Equals(userName, StringComparison.OrdinalIgnoreCase))
			{
				args.IsValid = false;

				EmailCustomValidator.ErrorMessage = Translate("/WineStore/validation/duplicateemail");
			}
		}

		private void CurrentPasswordCustomValidator_ServerValidate(object source, ServerValidateEventArgs args)
		{
			// All three password validators pass at once when the change-password box is
			// unchecked, so the password fields may then stay empty.
			if (!ChangePasswordOption.Checked)
			{
				args.IsValid = true;
				return;
			}

			string currentPassword = CurrentPasswordText.Text;
			if (string.IsNullOrEmpty(currentPassword))
			{
				args.IsValid = false;

				CurrentPasswordCustomValidator.ErrorMessage = Translate("/WineStore/validation/required");

				return;
			}

			// Checks the typed current password with the membership provider for the signed-in
			// user name.
			if (!Membership.ValidateUser(CurrentMembershipUser.UserName, CurrentPasswordText.Text))
			{
				args.IsValid = false;

				CurrentPasswordCustomValidator.ErrorMessage = Translate("/WineStore/MyProfile/MySettings/InvalidCurrentPassword");
			}
		}

		private void PasswordCustomValidator_ServerValidate(object source, ServerValidateEventArgs args)
		{
			if (!ChangePasswordOption.Checked)
			{
				args.IsValid = true;
				return;
			}

			string password = PasswordText.Text;

			// The checks use the trimmed text. For example, with a provider minimum of 6, "  abc
			// " trims to length 3 and fails. The untrimmed text is what
			// UpdateMembershipInformation later passes to ChangePassword.
			if (string.IsNullOrEmpty(password.Trim()))
			{
				args.IsValid = false;

				PasswordCustomValidator.ErrorMessage = Translate("/WineStore/validation/required");
				return;
			}

			if (password.Trim().Length < Membership.MinRequiredPasswordLength ||
				 password.Trim().Length > PasswordMaxLength)
			{
				args.IsValid = false;

				// Fills the translated message with the minimum length as argument 0 and
				// PasswordMaxLength as argument 1.
				PasswordCustomValidator.ErrorMessage = string.Format(Translate(
					"/WineStore/register/invalidpasswordformat"), Membership.MinRequiredPasswordLength,
						PasswordMaxLength);
			}
		}

		private void ConfirmPasswordCustomValidator_ServerValidate(object source, ServerValidateEventArgs args)
		{
			if (!ChangePasswordOption.Checked)
			{
				args.IsValid = true;
				return;
			}

			string confirmPassword = ConfirmPasswordText.Text;

			if (string.IsNullOrEmpty(confirmPassword))
			{
				args.IsValid = false;

				ConfirmPasswordCustomValidator.ErrorMessage = Translate("/WineStore/validation/required");
				return;
			}

			// The match check runs only while the password validator reports valid, so a mismatch
			// message is not added on top of a required or length error. The comparison is
			// culture-sensitive and case-sensitive.
			if (PasswordCustomValidator.IsValid && !confirmPassword.Equals(PasswordText.Text, StringComparison.CurrentCulture))
			{
				args.IsValid = false;

				ConfirmPasswordCustomValidator.ErrorMessage = Translate("/WineStore/validation/equalto");
			}
		}

		private void BindData()
		{
			if (CurrentCustomerContact == null)
			{
				return;
			}
			//bind title
			var title = CurrentCustomerContact["Title"];
			// A contact with no stored title shows the first translated title.
			if (title == null)
			{
				TitleDropDownList.SelectedIndex = 0;				
			}
			else
			{
				TitleDropDownList.SelectedValue = title.ToString();
			}
			

			FirstNameText.Text = CurrentCustomerContact.FirstName;
			LastNameText.Text = CurrentCustomerContact.LastName;
			EmailText.Text = CurrentCustomerContact.Email;
		}

		private void UpdateCustomerContactInformation()
		{
			// With no contact or failed validation, the record is left untouched.
			if (CurrentCustomerContact == null || !Page.IsValid)
			{
				return;
			}

			CurrentCustomerContact["Title"] = TitleDropDownList.SelectedValue;
			CurrentCustomerContact.FirstName = FirstNameText.Text;
			CurrentCustomerContact.LastName = LastNameText.Text;
			// FullName is rebuilt from the posted names with a translated format, first name as
			// argument 0 and last name as argument 1, so it stays in step with the separate name
			// fields.
			CurrentCustomerContact.FullName = string.Format(Translate("/WineStore/MyProfile/MySettings/FullNameFormat"), FirstNameText.Text, LastNameText.Text);
			CurrentCustomerContact.Email = EmailText.Text;
			CurrentCustomerContact.SaveChanges();
		}

		private void UpdateMembershipInformation()
		{
			// Takes the user from the commerce security context rather than from
			// CurrentMembershipUser, which the validators use.
			MembershipUser currentUser = Mediachase.Commerce.Security.SecurityContext.Current.CurrentUser;

			if (currentUser == null || !Page.IsValid)
			{
				return;
			}

			// The password is changed only when the box is checked and the new text differs from
			// the current one; otherwise only the email is written.
			if (ChangePasswordOption.Checked && !CurrentPasswordText.Text.Equals(PasswordText.Text, StringComparison.CurrentCulture))
			{
				currentUser.ChangePassword(CurrentPasswordText.Text, PasswordText.Text);
			}
			// The email is copied to the membership user on every valid save, matching the contact
			// email that is written afterwards.
			currentUser.Email = EmailText.Text;
			Membership.UpdateUser(currentUser);
		}
	}
}
