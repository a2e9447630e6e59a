/*
 * Reads the current contact's purchase orders on each load, binds them to OrderList sorted by
 * creation date, and shows NoOrdersView when there are none. Detail links add the order's
 * OrderGroupId to a detail page URL that is looked up once per control instance and kept in
 * _orderDetailPageUrl.
 */
using System;
using System.Linq;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Shared;
using Mediachase.Commerce.Website;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MyOrders
{
    /// <summary>
    /// Lists the current contact's orders, newest first, each linked to the order detail page.
    /// </summary>
    public partial class OrdersHistory : ControlBase
    {
        private const string OrderDetailPageTypeName = "[WineStore] Order Detail Page";

        /// <summary>
        /// Null means not looked up yet; an empty string means the lookup found no page, so the
        /// search is not repeated for later rows.
        /// </summary>
        private string _orderDetailPageUrl;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A null result becomes an empty array, so the sort and the Length check below also
            // work for a contact with no orders.
            PurchaseOrder[] orders = OrderContext.Current.GetPurchaseOrders(CustomerContext.Current.CurrentContactId) ?? new PurchaseOrder[0];

            OrderList.DataSource = orders.OrderByDescending(o => o.Created);
            OrderList.DataBind();
            NoOrdersView.Visible = orders.Length == 0;
        }

        /// <summary>
        /// The order detail page sits beside this page, hidden from the menu, so it is looked up
        /// by its page type among the siblings. Empty when there is none.
        /// </summary>
        protected string OrderDetailPageUrl
        {
            get
            {
                if (_orderDetailPageUrl == null)
                {
                    PageType orderDetailPageType = PageType.Load(OrderDetailPageTypeName);
                    PageData orderDetailPage = orderDetailPageType == null
                        ? null
                        : GetChildren(CurrentPage.ParentLink).FirstOrDefault(p => p.PageTypeID == orderDetailPageType.ID);
                    _orderDetailPageUrl = orderDetailPage == null ? string.Empty : orderDetailPage.LinkURL;
                }

                return _orderDetailPageUrl;
            }
        }

        protected string GetOrderDetailUrl(PurchaseOrder order)
        {
            // Without a detail page the link is empty, rather than a bare query string.
            if (string.IsNullOrEmpty(OrderDetailPageUrl))
            {
                return string.Empty;
            }

            var url = new UrlBuilder(OrderDetailPageUrl);
            // An order with OrderGroupId 42 gets the detail page URL with OrderId=42, replacing
            // any OrderId already in that URL.
            url.QueryCollection["OrderId"] = order.OrderGroupId.ToString();
            return url.ToString();
        }

        protected string GetOrderDate(PurchaseOrder order)
        {
            return CommonHelper.GetUserDateTime(order.Created).ToString();
        }

        protected string GetFormattedTotal(PurchaseOrder order)
        {
            // Uses the currency the order was billed in, not the site's current currency that the
            // basket summary uses.
            return CurrencyFormatter.FormatCurrency(order.Total, order.BillingCurrency);
        }
    }
}
