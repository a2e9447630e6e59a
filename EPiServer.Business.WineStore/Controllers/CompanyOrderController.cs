using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Search;
using Mediachase.Commerce.Shared;

namespace EPiServer.Business.WineStore.Controllers
{
    /// <summary>
    /// Deals with retrieving and parsing of Orders of all the <see cref="CustomerContact" />'s in a company
    /// </summary>
    public class CompanyOrderController
    {

        #region Public Methods
        /// <summary>
        /// Retrieves a specified number of <see cref="CompanyOrderItem"/> for the current user
        /// </summary>
        /// <param name="startingRecord">Starting record for <see cref="CompanyOrderResult.Items" /></param>
        /// <param name="recordsToRetrieve">Number of records that will be returned in <see cref="CompanyOrderResult.Items" /></param>
        /// <returns>
        /// <see cref="CompanyOrderResult" /> containing a subset of all the items that has been ordered for all the <see cref="CustomerContact" />'s in a company
        /// </returns>
        public CompanyOrderResult GetCompanyOrders(int startingRecord, int recordsToRetrieve)
        {
            // Starting record is zero-based, and at least one record must be requested.
            if (startingRecord < 0)
                throw new ArgumentOutOfRangeException("startingRecord");

            if (recordsToRetrieve < 1)
                throw new ArgumentOutOfRangeException("recordsToRetrieve");

            var result = new CompanyOrderResult
            {
                IsSuccess = false,
                Items = null,
                TotalCount = 0
            };

            // Users without a contact or without an organization get an unsuccessful result with
            // no items and a total of zero.
            if (CustomerContext.Current.CurrentContact == null
                || CustomerContext.Current.CurrentContact.ContactOrganization == null)
            {
                return result;
            }

            var search = BuildOrderSearch(startingRecord, recordsToRetrieve);
            int totalCount;
            // The total count covers every matching order, not only the page returned, so paging
            // can use it.
            var companyPurchaseOrders = PurchaseOrder.Search(search, out totalCount).ToArray();
            result.TotalCount = totalCount;

            // An empty page yields an empty list rather than null, so a successful result always
            // has items.
            if (totalCount > 0 && companyPurchaseOrders.Length > 0)
            {
                result.Items = GetCompanyOrderItems(companyPurchaseOrders);
            }
            else
            {
                result.Items = new List<CompanyOrderItem>();
            }

            result.IsSuccess = true;

            return result;
        }
        #endregion

        /// <summary>
        /// Builds a search over purchase orders placed by any contact in the current user's
        /// organization, newest first.
        /// </summary>
        protected virtual OrderSearch BuildOrderSearch(int startingRecord, int recordsToRetrieve)
        {
            var organization = CustomerContext.Current.CurrentContact.ContactOrganization;
            var filter = new StringBuilder("(1=1)");
            // Each contact's user key is quoted and single quotes are doubled before going into
            // the SQL IN list; a contact without a user has no orders and is left out.
            var userIds = string.Join(",", organization.Contacts.Select(c => CustomerContext.Current.GetUserForContactId(c.PrimaryKeyId.Value)).Where(u => u != null).Select(u => string.Format(CultureInfo.InvariantCulture, "'{0}'", Convert.ToString(u.ProviderUserKey, CultureInfo.InvariantCulture).Replace("'", "''"))).ToArray());

            // The filter starts with "(1=1)" so each condition can be appended with AND.
            filter.AppendFormat(" AND (CustomerId  IN ({0}))", userIds);
            var orderBy = "OrderGroupId DESC";

            // Results are cached by the search, so a new order may not appear at once.
            var searchOptions = new OrderSearchOptions
            {
                StartingRecord = startingRecord,
                RecordsToRetrieve = recordsToRetrieve,
                Classes = { "PurchaseOrder" },
                CacheResults = true
            };


            var searchParams = new OrderSearchParameters
            {
                SqlWhereClause = filter.ToString(),
                OrderByClause = orderBy
            };

            return new OrderSearch
            {
                SearchOptions = searchOptions,
                SearchParameters = searchParams
            };
        }

        private IEnumerable<CompanyOrderItem> GetCompanyOrderItems(PurchaseOrder[] companyPurchaseOrders)
        {
            var result = new List<CompanyOrderItem>();
            CompanyOrderItem companyOrderItem;

            foreach (var order in companyPurchaseOrders)
            {
                companyOrderItem = ToCompanyOrderItem(order);

                if (companyOrderItem != null)
                    result.Add(companyOrderItem);
            }

            return result;
        }

        /// <summary>
        /// The date is formatted in the current culture, for example "Monday 05 March 2012".
        /// </summary>
        protected virtual CompanyOrderItem ToCompanyOrderItem(PurchaseOrder order)
        {
            if (order == null)
                return null;

            return new CompanyOrderItem
            {
                OrderDate = string.Format(CultureInfo.CurrentCulture, "{0:dddd dd MMMM yyyy}", order.Created),
                OrderGroupId = order.OrderGroupId,
                Total = CurrencyFormatter.FormatCurrency(order.Total, order.BillingCurrency),
                TrackingNumber = order.TrackingNumber
            };
        }
    }
}
