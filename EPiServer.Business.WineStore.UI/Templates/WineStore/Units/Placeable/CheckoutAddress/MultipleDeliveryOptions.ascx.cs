using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Commerce.Website;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress
{
    /// <summary>
    /// Sends the cart to several addresses: one row per cart line, where the shopper splits the
    /// quantity and picks an address and a delivery method for each part. The multiple delivery
    /// script turns the rows into DeliveryInfo items for SubmitCompanyAddressForm.
    /// </summary>
    public partial class MultipleDeliveryOptions : CheckoutControlBase
    {
        private IList<Address> _addresses;

        /// <summary>
        /// The signed-in shopper's addresses, offered on every row.
        /// </summary>
        protected IList<Address> Addresses
        {
            get
            {
                if (_addresses == null)
                {
                    CustomerContact contact = CustomerContext.Current.CurrentContact;
                    _addresses = contact == null
                        ? new List<Address>()
                        : contact.ContactAddresses.Select(a => new Address(a) { CountryName = GetCountryName(a.CountryCode) }).ToList();
                }

                return _addresses;
            }
        }

        /// <summary>
        /// The delivery methods in the language the checkout looks the chosen method up in.
        /// </summary>
        protected ShippingMethodDto.ShippingMethodDataTable ShippingMethods
        {
            get
            {
                return Mediachase.Commerce.Orders.Managers.ShippingManager.GetShippingMethods(SiteContext.Current.LanguageName).ShippingMethod;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            LineItemList.DataSource = CartHelper.LineItems;
            LineItemList.DataBind();
        }

        protected string GetLineItemDisplayName(LineItem item)
        {
            return item.GetDisplayNameOfCurrentLanguage(100).ToHtmlEncoded();
        }

        protected string GetFormattedQuantity(LineItem item)
        {
            return String.Format("{0:0}", item.Quantity);
        }
    }
}
