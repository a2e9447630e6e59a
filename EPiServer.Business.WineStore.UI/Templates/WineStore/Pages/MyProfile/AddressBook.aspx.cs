/*
 * Address book page in the profile area. It turns two DefaultAddress controls into the billing and
 * shipping panels by handling their BindControlData events. It also builds postback event
 * references for those two panels and the address list, so client script can post back to reload
 * them, and it supplies the address service URL and the address form script.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mediachase.Commerce.Customers;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook;
using EPiServer.Business.Commerce.Extensions;
using EPiServer;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile
{
    public partial class AddressBook : AuthorizedPageBase
    {
        protected string ServiceUrl
        {
            get
            {
                // App-relative path of the address WCF service, resolved by site settings; it ends
                // with a slash so operation names can be appended.
                return UriSupport.ResolveUrlBySettings("~/Services/AddressService.svc/");
            }
        }

        protected string PostbackEventToReloadDefaultBillingAddress
        {
            get;
            set;
        }

        protected string PostbackEventToReloadDefaultShippingAddress
        {
            get;
            set;
        }

        protected string PostbackEventToReloadMyAddressList
        {
            get;
            set;
        }

        protected override void OnInit(EventArgs e)
        {
            // Handlers are attached before base.OnInit, so the address type is set whenever either
            // control raises BindControlData.
            DefaultBillingAddressControl.BindControlData += DefaultBillingAddressControl_BindControlData;
            DefaultShippingAddressControl.BindControlData += DefaultShippingAddressControl_BindControlData;
            // Each reference is a client call that posts back to the named control with an empty
            // argument.
            PostbackEventToReloadDefaultBillingAddress = Page.ClientScript.GetPostBackEventReference(DefaultBillingAddressControl, "");
            PostbackEventToReloadDefaultShippingAddress = Page.ClientScript.GetPostBackEventReference(DefaultShippingAddressControl, "");
            PostbackEventToReloadMyAddressList = Page.ClientScript.GetPostBackEventReference(MyAddressList, "");
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the client script for the address form.
            Page.RegisterClientScriptFile("jquery.addressForm.js",
                UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.addressForm.js"));
        }

        private void DefaultBillingAddressControl_BindControlData(object sender, System.EventArgs e)
        {
            DefaultBillingAddressControl.AddressType = CustomerAddressTypeEnum.Billing;
        }

        private void DefaultShippingAddressControl_BindControlData(object sender, System.EventArgs e)
        {
            DefaultShippingAddressControl.AddressType = CustomerAddressTypeEnum.Shipping;
        }
    }
}
