using System;
using System.Linq;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce.Customers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress
{
    /// <summary>
    /// Lists the signed-in shopper's other addresses, all but the preferred one of AddressType,
    /// to pick from instead.
    /// </summary>
    public partial class OtherAddresses : CheckoutControlBase
    {
        /// <summary>
        /// Any type other than Billing leaves out the preferred shipping address.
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
            CustomerContact contact = CustomerContext.Current.CurrentContact;
            if (!Visible || contact == null)
            {
                return;
            }

            Address preferred = AddressType == CustomerAddressTypeEnum.Billing ? GetPreferredBillingAddress() : GetPreferredShippingAddress();

            AddressList.DataSource = contact.ContactAddresses
                .Select(a => new Address(a) { CountryName = GetCountryName(a.CountryCode) })
                .Where(a => preferred == null || a.AddressId != preferred.AddressId)
                .ToList();
            AddressList.DataBind();
        }
    }
}
