/*
 * Lets a company user edit a member of the same organisation. OnInit reads the contact id from the
 * "contactid" query string. When the id is missing, malformed or unknown, or the contact belongs
 * to another organisation, it redirects to the company page. Otherwise it hands that contact to
 * the account, default-address and address-list controls. It fixes the two default-address
 * controls to billing and shipping through their bind events. It also stores postback references
 * that client script can use to reload each address control. Page_Load registers the address form
 * script.
 */
namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.CompanyProfile
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Mediachase.Commerce.Customers;
    using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook;
    using EPiServer.Security;
    using EPiServer.Business.Commerce.Extensions;

    public class EditMember : CompanyAuthorizedPageBase
    {
        private const string ContactIdQueryString = "contactid";

        protected EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.MemberAccount MemberAccount;
        protected AddNewAddressButton AddNewAddressButtonControl;
        protected DefaultAddress DefaultBillingAddressControl;
        protected DefaultAddress DefaultShippingAddressControl;
        protected MyAddressList MyAddressList;
        protected UserAddressForm UserAddressForm;

        /// <summary>
        /// Base URL of the address web service, resolved on each read.
        /// </summary>
        protected string ServiceUrl
        {
            get
            {
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/AddressService.svc/");
            }
        }

        /// <summary>
        /// Parsed again on every read. Guid.Empty is returned when the parameter is absent, empty
        /// or not in a Guid format, and OnInit treats that value as "no contact".
        /// </summary>
        protected Guid ContactPrimaryKeyId
        {
            get
            {
                var contactId = Request.QueryString[ContactIdQueryString];
                if (string.IsNullOrEmpty(contactId))
                {
                    return Guid.Empty;
                }

                try
                {
                    return new Guid(contactId);
                }
                catch (FormatException)
                {
                    return Guid.Empty;
                }
            }
        }

        protected string PostbackEventToReloadDefaultBillingAddress { get; set; }

        protected string PostbackEventToReloadDefaultShippingAddress { get; set; }

        protected string PostbackEventToReloadMyAddressList { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The return keeps the rest of OnInit from running for an unusable id.
            if (ContactPrimaryKeyId == Guid.Empty)
            {
                // Redirect to CompanyPage if no contact specified
                Response.Redirect(this.GetPageLinkValueFromStartPage("CompanyPage"));
                return;
            }

            var selectedContact = CustomerContext.Current.GetContactById(ContactPrimaryKeyId);
            // Compares the selected contact's organisation with the signed-in contact's; this line
            // assumes CurrentContact is not null.
            if (selectedContact == null || selectedContact.ContactOrganization != CustomerContext.Current.CurrentContact.ContactOrganization)
            {                
                // Redirect to CompanyPage if specified contact is not in the current organization.
                Response.Redirect(this.GetPageLinkValueFromStartPage("CompanyPage"));                
                return;
            }

            // Every control receives the contact from the query string, not the signed-in user, so
            // edits apply to that member.
            MemberAccount.MemberContact = selectedContact;
            DefaultBillingAddressControl.CurrentCustomerContact = selectedContact;
            DefaultShippingAddressControl.CurrentCustomerContact = selectedContact;
            MyAddressList.CurrentCustomerContact = selectedContact;

            // Attached during init, so the address type is set whenever each control raises
            // BindControlData.
            DefaultBillingAddressControl.BindControlData += DefaultBillingAddressControl_BindControlData;
            DefaultShippingAddressControl.BindControlData += DefaultShippingAddressControl_BindControlData;

            // Each string is client script that posts back to the matching control with an empty
            // argument, letting the page reload that control alone.
            PostbackEventToReloadDefaultBillingAddress = Page.ClientScript.GetPostBackEventReference(DefaultBillingAddressControl, string.Empty);
            PostbackEventToReloadDefaultShippingAddress = Page.ClientScript.GetPostBackEventReference(DefaultShippingAddressControl, string.Empty);
            PostbackEventToReloadMyAddressList = Page.ClientScript.GetPostBackEventReference(MyAddressList, string.Empty);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.RegisterClientScriptFile("jquery.addressForm.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.addressForm.js"));
        }

        /// <summary>
        /// Whenever this control binds, it is set to billing addresses.
        /// </summary>
        private void DefaultBillingAddressControl_BindControlData(object sender, EventArgs e)
        {
            DefaultBillingAddressControl.AddressType = CustomerAddressTypeEnum.Billing;
        }

        /// <summary>
        /// Whenever this control binds, it is set to shipping addresses.
        /// </summary>
        private void DefaultShippingAddressControl_BindControlData(object sender, EventArgs e)
        {
            DefaultShippingAddressControl.AddressType = CustomerAddressTypeEnum.Shipping;
        }
    }
}
