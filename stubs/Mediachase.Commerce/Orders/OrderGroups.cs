// Stand-in for the commerce host library (Mediachase.Commerce.Orders): order groups (cart, purchase order), order forms and addresses.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Mediachase.Commerce.Orders.Search;
using Mediachase.MetaDataPlus;
using Mediachase.MetaDataPlus.Configurator;

namespace Mediachase.Commerce.Orders
{
    /// <summary>Base of carts and purchase orders: forms, addresses and the group's totals.</summary>
    public abstract class OrderGroup : MetaObject
    {
        protected OrderGroup()
        {
            OrderForms = new OrderFormCollection(this);
            OrderAddresses = new OrderAddressCollection(this);
        }

        public int OrderGroupId { get; set; }
        public string Name { get; set; }
        public Guid CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string BillingCurrency { get; set; }
        public string SiteId { get; set; }
        public string Status { get; set; }
        public DateTime Created { get; set; }
        public decimal ShippingTotal { get; set; }
        public decimal Total { get; set; }
        public OrderFormCollection OrderForms { get; private set; }
        public OrderAddressCollection OrderAddresses { get; private set; }

        /// <summary>Stores the group (numbering a new one), or removes it when it was deleted.</summary>
        public override void AcceptChanges()
        {
            OrderStore.Save(this);
        }

        /// <summary>Copies the customer, currency, totals, addresses and forms (with their items) into another group.</summary>
        internal void CopyTo(OrderGroup target)
        {
            target.Name = Name;
            target.CustomerId = CustomerId;
            target.CustomerName = CustomerName;
            target.BillingCurrency = BillingCurrency;
            target.SiteId = SiteId;
            target.ShippingTotal = ShippingTotal;
            target.Total = Total;
            foreach (var address in OrderAddresses)
            {
                target.OrderAddresses.Add(address.Copy());
            }
            foreach (var form in OrderForms)
            {
                target.OrderForms.Add(form.Copy());
            }
        }
    }

    /// <summary>A note on a purchase order (OrderNotesManager).</summary>
    internal sealed class OrderNote
    {
        public DateTime Created;
        public Guid CustomerId;
        public string Type;
        public string Detail;
    }

    /// <summary>The stand-in's order storage: carts and purchase orders of this process.</summary>
    internal static class OrderStore
    {
        /// <summary>
        /// This stub keeps carts and purchase orders in a list held in memory for this process
        /// only, so they are lost when the process ends. The library stores order groups in the
        /// commerce database.
        /// </summary>
        private static readonly List<OrderGroup> _groups = new List<OrderGroup>();
        private static int _lastId;

        public static void Save(OrderGroup group)
        {
            lock (_groups)
            {
                if (group.ObjectState == MetaObjectState.Deleted)
                {
                    _groups.Remove(group);
                    return;
                }
                if (!_groups.Contains(group))
                {
                    // Ids come from a counter in this process that starts at 1 on each run, not
                    // from the database as in the library.
                    group.OrderGroupId = ++_lastId;
                    if (group.Created == DateTime.MinValue) group.Created = DateTime.UtcNow;
                    _groups.Add(group);
                }
                group.ObjectState = MetaObjectState.Unchanged;
            }
        }

        public static bool Contains(OrderGroup group)
        {
            lock (_groups)
            {
                return _groups.Contains(group);
            }
        }

        public static T[] Find<T>(Func<T, bool> predicate) where T : OrderGroup
        {
            lock (_groups)
            {
                return _groups.OfType<T>().Where(predicate).ToArray();
            }
        }
    }

    public class Cart : OrderGroup
    {
        public const string DefaultName = "Default";

        public Cart()
        {
        }

        public Cart(string name, Guid customerId)
        {
            Name = name;
            CustomerId = customerId;
        }

        /// <summary>
        /// Merges another cart's line items into this cart's first form (created if missing). With
        /// rollup, a line for an entry already in this cart adds to that line's quantity.
        /// </summary>
        public void Add(Cart cart, bool lineItemRollup)
        {
            if (cart == null) throw new ArgumentNullException("cart");
            if (OrderForms.Count == 0) OrderForms.Add(new OrderForm());
            var target = OrderForms[0];
            foreach (var form in cart.OrderForms)
            {
                foreach (var item in form.LineItems)
                {
                    var existing = lineItemRollup ? target.LineItems.FindItemByCatalogEntryId(item.CatalogEntryId) : null;
                    if (existing != null)
                    {
                        existing.Quantity += item.Quantity;
                    }
                    else
                    {
                        target.LineItems.Add(item.Copy());
                    }
                }
            }
        }

        /// <summary>
        /// Stores a copy of this cart (customer, addresses, forms with line items, shipments, payments and
        /// discounts, totals) as a new purchase order, status "InProgress", numbered "PO" + its id. The cart
        /// itself stays as it is.
        /// </summary>
        public PurchaseOrder SaveAsPurchaseOrder()
        {
            var order = new PurchaseOrder { Status = PurchaseOrder.NewStatus, Created = DateTime.UtcNow };
            CopyTo(order);
            OrderStore.Save(order);
            order.TrackingNumber = "PO" + order.OrderGroupId.ToString("D5", CultureInfo.InvariantCulture);
            return order;
        }
    }

    public class PurchaseOrder : OrderGroup
    {
        internal const string NewStatus = "InProgress";

        public PurchaseOrder()
        {
            Notes = new List<OrderNote>();
        }

        public string TrackingNumber { get; set; }

        public int Id
        {
            get { return OrderGroupId; }
        }

        internal List<OrderNote> Notes { get; private set; }

        /// <summary>The user who has the order in edit mode (OrderHelper), or null.</summary>
        internal Guid? EditedBy { get; set; }

        /// <summary>
        /// One page of the stored purchase orders matching the search: the where clause and order by clause
        /// are evaluated over a table of the orders' fields (OrderGroupId, Name, CustomerId, CustomerName,
        /// BillingCurrency, SiteId, Status, TrackingNumber, Created, ShippingTotal, Total; Guids as text).
        /// totalRecords gets the number of all matches.
        /// </summary>
        public static PurchaseOrder[] Search(OrderSearch search, out int totalRecords)
        {
            if (search == null) throw new ArgumentNullException("search");
            var options = search.SearchOptions ?? new OrderSearchOptions();
            var parameters = search.SearchParameters ?? new OrderSearchParameters();
            totalRecords = 0;
            if (options.Classes.Count > 0 && !options.Classes.Cast<string>().Any(c => string.Equals(c, "PurchaseOrder", StringComparison.OrdinalIgnoreCase)))
            {
                return new PurchaseOrder[0];
            }

            var orders = OrderStore.Find<PurchaseOrder>(o => true).ToDictionary(o => o.OrderGroupId);
            var table = new DataTable("OrderGroup") { Locale = CultureInfo.InvariantCulture };
            table.Columns.Add("OrderGroupId", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("CustomerId", typeof(string));
            table.Columns.Add("CustomerName", typeof(string));
            table.Columns.Add("BillingCurrency", typeof(string));
            table.Columns.Add("SiteId", typeof(string));
            table.Columns.Add("Status", typeof(string));
            table.Columns.Add("TrackingNumber", typeof(string));
            table.Columns.Add("Created", typeof(DateTime));
            table.Columns.Add("ShippingTotal", typeof(decimal));
            table.Columns.Add("Total", typeof(decimal));
            foreach (var order in orders.Values)
            {
                table.Rows.Add(order.OrderGroupId, order.Name, order.CustomerId.ToString(), order.CustomerName, order.BillingCurrency,
                    order.SiteId, order.Status, order.TrackingNumber, order.Created, order.ShippingTotal, order.Total);
            }

            // The where and order by clauses are evaluated as DataTable.Select expressions over
            // this table, not as SQL against the commerce database as in the library. Only the
            // columns added above exist, and syntax that is valid only in SQL makes Select throw
            // here.
            var rows = table.Select(parameters.SqlWhereClause ?? string.Empty, parameters.OrderByClause ?? string.Empty);
            totalRecords = rows.Length;
            var page = rows.Skip(Math.Max(0, options.StartingRecord));
            if (options.RecordsToRetrieve > 0) page = page.Take(options.RecordsToRetrieve);
            return page.Select(r => orders[(int)r["OrderGroupId"]]).ToArray();
        }
    }

    public class OrderForm : MetaObject
    {
        public OrderForm()
        {
            LineItems = new LineItemCollection(this);
            Shipments = new ShipmentCollection(this);
            Payments = new PaymentCollection(this);
            Discounts = new OrderFormDiscountCollection();
        }

        public OrderGroup Parent { get; internal set; }
        public string Name { get; set; }
        public string BillingAddressId { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal HandlingTotal { get; set; }
        public decimal ShippingTotal { get; set; }
        public decimal Total { get; set; }
        public decimal AuthorizedPaymentTotal { get; set; }
        public decimal CapturedPaymentTotal { get; set; }
        public LineItemCollection LineItems { get; private set; }
        public ShipmentCollection Shipments { get; private set; }
        public PaymentCollection Payments { get; private set; }
        public OrderFormDiscountCollection Discounts { get; private set; }

        /// <summary>The taxes added to the total (see the workflows).</summary>
        internal decimal TaxTotal { get; set; }

        /// <summary>A detached copy with copies of its line items (same ids), shipments, payments and discounts.</summary>
        internal OrderForm Copy()
        {
            var copy = new OrderForm
            {
                Name = Name,
                BillingAddressId = BillingAddressId,
                DiscountAmount = DiscountAmount,
                HandlingTotal = HandlingTotal,
                ShippingTotal = ShippingTotal,
                TaxTotal = TaxTotal,
                Total = Total,
                AuthorizedPaymentTotal = AuthorizedPaymentTotal,
                CapturedPaymentTotal = CapturedPaymentTotal
            };
            foreach (var item in LineItems)
            {
                var line = item.Copy();
                line.LineItemId = item.LineItemId;
                copy.LineItems.Add(line);
            }
            foreach (var shipment in Shipments)
            {
                copy.Shipments.Add(shipment.Copy());
            }
            foreach (var payment in Payments)
            {
                copy.Payments.Add(payment.Copy());
            }
            foreach (var discount in Discounts)
            {
                copy.Discounts.Add((OrderFormDiscount)discount.Copy());
            }
            return copy;
        }

        /// <summary>Saves the form with its group: a group not stored yet is stored (and numbered).</summary>
        public override void AcceptChanges()
        {
            if (ObjectState == MetaObjectState.Deleted) return;
            ObjectState = MetaObjectState.Unchanged;
            if (Parent != null && Parent.ObjectState != MetaObjectState.Deleted && !OrderStore.Contains(Parent)) OrderStore.Save(Parent);
        }

        public override void Delete()
        {
            base.Delete();
            if (Parent != null) Parent.OrderForms.Remove(this);
        }
    }

    public class OrderAddress : MetaObject
    {
        private static MetaClass _addressMetaClass;
        private Dictionary<string, object> _extraFields;

        public OrderAddress()
        {
            MetaClass = AddressMetaClass;
        }

        /// <summary>The meta class of order addresses: one field per address property.</summary>
        private static MetaClass AddressMetaClass
        {
            get
            {
                if (_addressMetaClass == null)
                {
                    var metaClass = new MetaClass { Name = "OrderGroupAddress", FriendlyName = "Order Group Address" };
                    foreach (var property in typeof(OrderAddress).GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (FindProperty(property.Name) == property)
                        {
                            metaClass.MetaFields.Add(new MetaField { Name = property.Name, FriendlyName = property.Name });
                        }
                    }
                    _addressMetaClass = metaClass;
                }
                return _addressMetaClass;
            }
        }

        public OrderGroup Parent { get; internal set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string RegionCode { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string DaytimePhoneNumber { get; set; }
        public string Email { get; set; }

        /// <summary>A field by name: the property of that name, else a field kept by name.</summary>
        public object this[string fieldName]
        {
            get
            {
                var property = FindProperty(fieldName);
                if (property != null) return property.GetValue(this, null);
                object value;
                return _extraFields != null && _extraFields.TryGetValue(fieldName, out value) ? value : null;
            }
            set
            {
                var property = FindProperty(fieldName);
                if (property != null)
                {
                    property.SetValue(this, value is DBNull ? null : value, null);
                    return;
                }
                if (_extraFields == null) _extraFields = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                _extraFields[fieldName] = value;
            }
        }

        private static PropertyInfo FindProperty(string name)
        {
            var property = typeof(OrderAddress).GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            return property != null && property.DeclaringType == typeof(OrderAddress) && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0 ? property : null;
        }

        internal OrderAddress Copy()
        {
            var copy = (OrderAddress)MemberwiseClone();
            copy.Parent = null;
            copy._extraFields = _extraFields == null ? null : new Dictionary<string, object>(_extraFields, StringComparer.OrdinalIgnoreCase);
            return copy;
        }

        public override void Delete()
        {
            base.Delete();
            if (Parent != null) Parent.OrderAddresses.Remove(this);
        }
    }

    public static class OrderAddressHelper
    {
        /// <summary>A detached copy of the address, to be added to the given order group.</summary>
        public static OrderAddress Clone(OrderGroup orderGroup, OrderAddress address)
        {
            if (address == null) throw new ArgumentNullException("address");
            return address.Copy();
        }
    }
}
