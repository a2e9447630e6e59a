using System;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce.Customers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress
{
    /// <summary>
    /// Shows the signed-in shopper's preferred shipping address, or the preferred billing address
    /// when AddressType is Billing. Its id is kept for the checkout script, which asks for the
    /// delivery options of the chosen address.
    /// </summary>
    public partial class PrimaryAddress : CheckoutControlBase
    {
        /// <summary>
        /// Any type other than Billing shows the shipping address.
        /// </summary>
        public CustomerAddressTypeEnum AddressType { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Guests have no address book.
            Visible = IsAuthenticated;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Visible)
            {
                return;
            }

            Address address = AddressType == CustomerAddressTypeEnum.Billing ? GetPreferredBillingAddress() : GetPreferredShippingAddress();
            AddressView.Visible = address != null;
            NoAddressView.Visible = address == null;
            if (address == null)
            {
                return;
            }

            AddressId.Value = address.AddressId.ToString();
            AddressFName.Text = address.FirstName.ToHtmlEncoded();
            AddressLName.Text = address.LastName.ToHtmlEncoded();
            AddressLine1.Text = address.Line1.ToHtmlEncoded();
            AddressPostalcode.Text = address.PostalCode.ToHtmlEncoded();
            AddressCity.Text = address.Town.ToHtmlEncoded();
            AddressCountry.Text = address.CountryName.ToHtmlEncoded();
        }
    }
}
