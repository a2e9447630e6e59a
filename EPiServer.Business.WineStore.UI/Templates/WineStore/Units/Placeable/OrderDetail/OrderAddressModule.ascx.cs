using System;
using EPiServer.Business.Commerce;
using Mediachase.Commerce.Orders;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail
{
    /// <summary>
    /// Shows one address of an order, such as its billing address. The address is set by
    /// binding, before this control loads; with none, the control is hidden.
    /// </summary>
    public partial class OrderAddressModule : ControlBase
    {
        public OrderAddress Address { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (Address == null)
            {
                Visible = false;
                return;
            }

            AddressFName.Text = Address.FirstName.ToHtmlEncoded();
            AddressLName.Text = Address.LastName.ToHtmlEncoded();
            AddressLine1.Text = Address.Line1.ToHtmlEncoded();
            AddressLine2.Text = Address.Line2.ToHtmlEncoded();
            AddressPostalcode.Text = Address.PostalCode.ToHtmlEncoded();
            AddressCity.Text = Address.City.ToHtmlEncoded();
            // The name stored with the order is used when there is one.
            AddressCountry.Text = string.IsNullOrEmpty(Address.CountryName) ? GetCountryName(Address.CountryCode) : Address.CountryName.ToHtmlEncoded();
            AddressPhoneNumber.Text = Address.DaytimePhoneNumber.ToHtmlEncoded();
        }
    }
}
