/*
 * Shows either the current customer's default billing address or default shipping address, chosen
 * by the public AddressType setting; any type other than Billing is treated as shipping. On load
 * it first raises BindControlData and then binds the heading, followed by either the not-set
 * message or the address literals. The CSS class helpers and AddressID are read by the markup, and
 * AddressID stays unset when no address exists. All fields except the country are HTML-encoded
 * before display.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Framework.Localization;
using EPiServer.Personalization;
using Mediachase.BusinessFoundation.Data;
using Mediachase.Commerce.Customers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook
{
    /// <summary>
    ///  This user control is for displaying default address on Address Book page
    /// </summary>
    public class DefaultAddress : AddressBookControlBase
    {
        /// <summary>
        /// Raised at the start of Page_Load, before BindData, so handlers can change AddressType or
        /// other state that the binding then reads.
        /// </summary>
        public delegate void BindDataHandler(object sender, EventArgs e);
        public event BindDataHandler BindControlData;

        protected Literal AddressHeading;
        protected PlaceHolder AddressNotSetView;
        protected Literal NotSetMessage;
        protected PlaceHolder AddressView;
        protected Literal AddressFName;
        protected Literal AddressLName;
        protected Literal AddressCompany;
        protected Literal AddressLine1;
        protected Literal AddressPostalcode;
        protected Literal AddressCity;
        protected Literal AddressCountry;
        protected Literal AddressPhoneNumber;

        public CustomerAddressTypeEnum AddressType
        {
            get;
            set;
        }

        protected string DefaultAddressCssClass
        {
            get
            {
                // Billing gets the default-billing class; every other type, shipping included,
                // gets the plain billing class.
                if (AddressType == CustomerAddressTypeEnum.Billing)
                {
                    return "enoEditInfoDefaultBilling";
                }
                return "enoEditInfoBilling";
            }
        }

        protected string EditModeCssClass
        {
            get
            {
                // Hides the edit controls when no default address of the chosen type exists.
                if (CurrentAddress == null)
                {
                    return "enoHidden";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the base class's default billing address for Billing and the default shipping
        /// address for any other type; it is null when that default is not set.
        /// </summary>
        private CustomerAddress CurrentAddress
        {
            get
            {
                if (AddressType == CustomerAddressTypeEnum.Billing)
                {
                    return DefaultBillingAddress;
                }
                return DefaultShippingAddress;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Needed because invoking an event that has no subscribers throws.
            if (BindControlData != null)
            {
                BindControlData(sender, e);
            }
            BindData();
        }

        protected string AddressID
        {
            get;
            set;
        }

        private void BindData()
        {
            AddressHeading.Text = AddressType == CustomerAddressTypeEnum.Billing ? Translate("/WineStore/MyProfile/AddressBook/DefaultBillingHeading") : Translate("/WineStore/MyProfile/AddressBook/DefaultShippingHeading");

            // Returns early, so the address literals and AddressID are left untouched when no
            // address is set.
            if (CurrentAddress == null)
            {
                AddressNotSetView.Visible = true;
                AddressView.Visible = false;
                NotSetMessage.Text = AddressType == CustomerAddressTypeEnum.Billing ? Translate("/WineStore/MyProfile/AddressBook/NotSetDefaultBillingAddress") : Translate("/WineStore/MyProfile/AddressBook/NotSetDefaultShippingAddress");
                return;
            }
            AddressID = CurrentAddress.AddressId.ToString();
            AddressNotSetView.Visible = false;
            AddressView.Visible = true;
            AddressFName.Text = this.GetHtmlEncodedString(CurrentAddress.FirstName);
            AddressLName.Text = this.GetHtmlEncodedString(CurrentAddress.LastName);
            AddressCompany.Text = this.GetHtmlEncodedString(CurrentAddress.OrganizationName);
            AddressLine1.Text = this.GetHtmlEncodedString(CurrentAddress.Line1);
            AddressPostalcode.Text = this.GetHtmlEncodedString(CurrentAddress.PostalCode);
            AddressCity.Text = this.GetHtmlEncodedString(CurrentAddress.City);
            // The country code is converted to a name by GetCountryName rather than shown as it is
            // stored.
            AddressCountry.Text = GetCountryName(CurrentAddress.CountryCode);
            AddressPhoneNumber.Text = this.GetHtmlEncodedString(CurrentAddress.DaytimePhoneNumber);
        }

    }
}
