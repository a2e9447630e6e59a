/*
 * Loads a purchase order from the OrderId query value, then either hides the details and shows an
 * invalid-order message or data-binds the control. Order, OrderForms, FirstOrderForm and
 * OrderBillingAddress are lazy properties chained in that order, and each returns null when the
 * one before it is null. IsCompanyOrderDetailPage decides which lookup is used. Without it, only
 * an order belonging to the current contact is found. With it, any order is found whose creator
 * belongs to the same organization as the current contact.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.DataAbstraction;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail
{
    /// <summary>
    ///  This user control is for displaying order details
    /// </summary>
    public class OrderDetail : ControlBase
    {
        private PurchaseOrder _order;
        private int _orderGroupId;
        private OrderAddress _orderBillingAddress;

        protected Label InvalidOrder;
        protected PlaceHolder OrderDetailContent;
        protected OrderInfo OrderInfo;
        protected OrderAddressModule BillingAddress;
        protected PaymentInformation PaymentInformation;
        protected ShipmentModule Shipment;

        /// <summary>
        /// Must be set before Order is first read, because Order chooses its lookup from this flag
        /// and then caches any order it finds.
        /// </summary>
        public bool IsCompanyOrderDetailPage { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A null OrderForms covers all failure cases: an unreadable id, a missing order, and
            // an order rejected by the company check.
            if (OrderForms == null)
            {
                OrderDetailContent.Visible = false;
                InvalidOrder.Visible = true;
                return;
            }
            else
            {
                DataBind();
            }

        }

        public int OrderGroupId
        {
            get
            {
                // Zero means not yet parsed. A failed parse leaves the field at 0 and returns -1,
                // so the query string is parsed again on the next read; a parsed value of 0 is
                // also parsed again each time.
                if (_orderGroupId == 0)
                {
                    var orderGroupIdStr = Request.QueryString["OrderId"];
                    if (!int.TryParse(orderGroupIdStr, out _orderGroupId))
                    {
                        return -1;
                    }
                }

                return _orderGroupId;
            }
        }

        protected PurchaseOrder Order
        {
            get
            {
                // Ids of zero or less, including the -1 for an unreadable id, never reach the
                // order context, so Order stays null.
                if (_order == null && OrderGroupId > 0)
                {
                    if (!IsCompanyOrderDetailPage)
                    {
                        // Passing the current contact id restricts the lookup to that customer's
                        // own orders.
                        _order = OrderContext.Current.GetPurchaseOrder(CustomerContext.Current.CurrentContactId, OrderGroupId);
                    }
                    else
                    {
                        _order = OrderContext.Current.GetPurchaseOrderById(OrderGroupId);
                        if (_order != null)
                        {
                            var creator = CustomerContext.Current.GetContactById(_order.CustomerId);

                            // The order is dropped when its creator contact cannot be found or the
                            // creator's organization differs from the current contact's
                            // organization.
                            if (creator == null || creator.ContactOrganization != CustomerContext.Current.CurrentContact.ContactOrganization)
                            {
                                _order = null;
                            }
                        }
                    }
                }

                return _order;
            }
        }

        protected OrderFormCollection OrderForms
        {
            get
            {
                if (Order != null)
                {
                    return Order.OrderForms;
                }
                return null;
            }
        }

        protected OrderForm FirstOrderForm
        {
            get
            {
                if (OrderForms == null || OrderForms.Count == 0)
                {
                    return null;
                }
                // The billing address and the discount are both taken from the first form only.
                return OrderForms[0];
            }
        }

        protected OrderAddress OrderBillingAddress
        {
            get
            {
                if (FirstOrderForm == null)
                {
                    return null;
                }
                // The address is matched by Name against the form's BillingAddressId. With no
                // match the cache stays null, so the search runs again on later reads.
                if (_orderBillingAddress == null && !string.IsNullOrEmpty(FirstOrderForm.BillingAddressId))
                {
                    _orderBillingAddress = Order.OrderAddresses.ToArray().FirstOrDefault(a=>a.Name == FirstOrderForm.BillingAddressId);
                }

                return _orderBillingAddress;
            }
        }

        protected decimal DiscountTotal
        {
            get
            {
                // A new controller is created on every read; with no order forms, it is given
                // null.
                var orderFormController = new OrderFormController(FirstOrderForm);
                return orderFormController.OrderFormTotalDiscount;
            }
        }
    }
}
