/*
 * Shows and updates the customer's newsletter and third-party-offer subscriptions. When a user is
 * signed in, OnInit asks RegisterMailController for the current state of both lists, sets the
 * checkboxes from it and records the same state in two flags. UpdateMailList then compares the
 * posted checkbox values with those flags and subscribes or unsubscribes only where they differ.
 */
using System;
using System.Web.UI.HtmlControls;
using EPiServer.Business.Commerce.Proxy.DataAccess;
using EPiServer.Business.WineStore.Controllers;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Security;
using Mediachase.Web.Console.BaseClasses;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MySettings
{
	public class ProfileDetails : MyProfileControlBase
	{
        private readonly RegisterMailController _registerMailController = new RegisterMailController();
		/// <summary>
		/// Set during Init, before post data is loaded, so the flags keep the stored subscription
		/// state while the checkboxes take the user's posted choice.
		/// </summary>
		private bool _isRegisteredNewsletter;
		private bool _isRegisteredThirdPartyEmail;

		protected HtmlInputCheckBox ReceiveNewsletterOption;
		protected HtmlInputCheckBox ReceiveOffersOption;

		protected override void OnInit(EventArgs e)
		{
			// With no signed-in user the lookups are skipped and both flags stay false, so any
			// checked box later counts as a new subscription.
			if (SecurityContext.Current.CurrentUser == null)
			{
				base.OnInit(e);
				return;
			}
			DefaultSettings();
			base.OnInit(e);
		}

		private void DefaultSettings()
		{
			bool isNewsletterSubscriberGroup = _registerMailController.IsSubscribed(CurrentCustomerContact.Email, "Newsletter");

			ReceiveNewsletterOption.Checked = isNewsletterSubscriberGroup;
			_isRegisteredNewsletter = isNewsletterSubscriberGroup;

			bool isThirdPartyEmailSubscriberGroup = _registerMailController.IsSubscribed(CurrentCustomerContact.Email, "ThirdPartyEmail");

			ReceiveOffersOption.Checked = isThirdPartyEmailSubscriberGroup;
			_isRegisteredThirdPartyEmail = isThirdPartyEmailSubscriberGroup;
		}
        
		/// <summary>
		/// Each list gets at most one call per update; a box that is unchanged makes no call.
		/// </summary>
		public void UpdateMailList()
		{
			if (ReceiveNewsletterOption.Checked && !_isRegisteredNewsletter)
			{
				RegisterMail("Newsletter");
			}

			if (!ReceiveNewsletterOption.Checked && _isRegisteredNewsletter)
			{
				_registerMailController.UnsubscribeMail(CurrentCustomerContact.Email, "Newsletter");
			}

			if (ReceiveOffersOption.Checked && !_isRegisteredThirdPartyEmail)
			{
				RegisterMail("ThirdPartyEmail");
			}

			if (!ReceiveOffersOption.Checked && _isRegisteredThirdPartyEmail)
			{
				_registerMailController.UnsubscribeMail(CurrentCustomerContact.Email, "ThirdPartyEmail");
			}
		}

		private void RegisterMail(string mailList)
		{
			var random = new System.Random();
			// Random.Next excludes its upper bound, so the code is a four-digit number from 1000
			// to 9998. It is stored in session under "captcha" and also passed to RegisterEmail.
			string captchaCode = random.Next(1000, 9999).ToString();
			Session["captcha"] = captchaCode;

            var registerMailController = new RegisterMailController();
			registerMailController.RegisterEmail(CurrentCustomerContact.Email, captchaCode, mailList, RegisterMailController.StringToGuid(Mediachase.Commerce.Security.SecurityContext.Current.CurrentUser.Email).ToString());
		}
	}
}
