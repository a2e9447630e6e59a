/*
 * Lists the customer's addresses in a ListView and deletes an address when its delete command
 * fires. A delete looks up the address by the row's data key. If the contact's preferred billing
 * or shipping id points at that address, the id is cleared first. The address is then deleted and
 * the page redirects to the same URL so the list is rebuilt. The list is bound again on every
 * load.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress;
using Mediachase.BusinessFoundation.Data;
using Mediachase.Commerce.Customers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook
{
    /// <summary>
    ///  This user control is for displaying address list on Address Book page
    /// </summary>
    public class MyAddressList : AddressBookControlBase
    {
        protected ListView AddressItemList;

        protected string GetLineCssClass(ListViewDataItem listViewDataItem)
        {
            // Marks the last row. With three addresses, the item at index 2 gives 2 + 1 = 3, which
            // matches the count, so it gets enoAddressLastRow.
            if (CustomerAddressList.Count() == listViewDataItem.DataItemIndex + 1)
            {
                return "enoAddressLastRow";
            }

            return string.Empty;
        }

        protected override void OnInit(EventArgs e)
        {
            // The handler is attached before base.OnInit, so it is in place before postback events
            // are raised.
            AddressItemList.ItemDeleting += new EventHandler<ListViewDeleteEventArgs>(AddressItemList_ItemDeleting);
            base.OnInit(e);
        }

        void AddressItemList_ItemDeleting(object sender, ListViewDeleteEventArgs e)
        {
            var dataKey = AddressItemList.DataKeys[e.ItemIndex];

            // Cancels the delete rather than throwing when the row has no data key.
            if (dataKey == null)
            {
                e.Cancel = true;
                return;
            }

            var customerAddress = CustomerAddressList.Where(c => c.AddressId == (PrimaryKeyId)dataKey.Value).FirstOrDefault();

            // A key that matches none of the customer's addresses also cancels the delete.
            if (customerAddress == null)
            {
                e.Cancel = true;
                return;
            }

            var addressId = customerAddress.AddressId;
            
            // Each preferred id is cleared before the delete so the contact does not point at a
            // removed address. An address that is both the default billing and the default
            // shipping address has both ids cleared, with one save for each.
            if (CurrentCustomerContact != null && DefaultBillingAddress != null && addressId.Equals(DefaultBillingAddress.AddressId))
            {
                CurrentCustomerContact.PreferredBillingAddressId = null;
                CurrentCustomerContact.SaveChanges();
            }

            if (CurrentCustomerContact != null && DefaultShippingAddress != null && addressId.Equals(DefaultShippingAddress.AddressId))
            {
                CurrentCustomerContact.PreferredShippingAddressId = null;
                CurrentCustomerContact.SaveChanges();
            }

            customerAddress.Delete();
            // Redirecting to the raw URL reloads the page with a GET, so the list is bound from
            // fresh data.
            Response.Redirect(Request.RawUrl);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            BindData();
        }

        private void BindData()
        {
            AddressItemList.DataSource = CustomerAddressList;
            AddressItemList.DataBind();
        }
    }
}
