// Stand-in for the commerce host library (Mediachase.Commerce.Orders): order groups (cart, purchase order), order forms and addresses.
using System;
using System.Collections.Generic;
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
    }

    /// <summary>The stand-in's order storage: carts and purchase orders of this process.</summary>
    internal static class OrderStore
    {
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
                    group.OrderGroupId = ++_lastId;
                    if (group.Created == DateTime.MinValue) group.Created = DateTime.UtcNow;
                    _groups.Add(group);
                }
                group.ObjectState = MetaObjectState.Unchanged;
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

        /// <summary>Stores this cart as a new purchase order and returns it.</summary>
        public PurchaseOrder SaveAsPurchaseOrder()
        {
            throw new NotImplementedException();
        }
    }

    public class PurchaseOrder : OrderGroup
    {
        public string TrackingNumber { get; set; }

        public int Id
        {
            get { return OrderGroupId; }
        }

        /// <summary>One page of the purchase orders matching the search; total gets the full match count.</summary>
        public static PurchaseOrder[] Search(OrderSearch search, out int totalRecords)
        {
            throw new NotImplementedException();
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
