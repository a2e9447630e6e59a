// Stand-in for the commerce host library (Mediachase.Commerce.Orders): the typed child collections of order objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mediachase.Commerce.Orders
{
    /// <summary>
    /// Base of the order child collections: keeps each item's parent link, and enumerates a snapshot so
    /// that callers may delete items while looping over the collection.
    /// </summary>
    public abstract class OrderObjectCollection<T> : Collection<T>, IEnumerable<T> where T : class
    {
        public T[] ToArray()
        {
            var items = new T[Count];
            CopyTo(items, 0);
            return items;
        }

        public new IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)ToArray()).GetEnumerator();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected virtual void Attach(T item) { }

        protected virtual void Detach(T item) { }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Attach(item);
        }

        protected override void SetItem(int index, T item)
        {
            Detach(this[index]);
            base.SetItem(index, item);
            Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            Detach(item);
        }

        protected override void ClearItems()
        {
            var items = ToArray();
            base.ClearItems();
            foreach (var item in items)
            {
                Detach(item);
            }
        }
    }

    /// <summary>A collection of the child objects of one order object: items added get it as their parent.</summary>
    public abstract class OrderChildCollection<T, TParent> : OrderObjectCollection<T> where T : class where TParent : class
    {
        private readonly TParent _parent;
        private readonly Func<T, TParent> _getParent;
        private readonly Action<T, TParent> _setParent;

        protected OrderChildCollection(TParent parent, Func<T, TParent> getParent, Action<T, TParent> setParent)
        {
            _parent = parent;
            _getParent = getParent;
            _setParent = setParent;
        }

        protected override void Attach(T item)
        {
            if (item != null) _setParent(item, _parent);
        }

        protected override void Detach(T item)
        {
            if (item != null && _getParent(item) == _parent) _setParent(item, null);
        }
    }

    public class OrderFormCollection : OrderChildCollection<OrderForm, OrderGroup>
    {
        public OrderFormCollection(OrderGroup parent)
            : base(parent, item => item.Parent, (item, value) => item.Parent = value)
        {
        }
    }

    public class OrderAddressCollection : OrderChildCollection<OrderAddress, OrderGroup>
    {
        public OrderAddressCollection(OrderGroup parent)
            : base(parent, item => item.Parent, (item, value) => item.Parent = value)
        {
        }
    }

    public class LineItemCollection : OrderChildCollection<LineItem, OrderForm>
    {
        public LineItemCollection(OrderForm parent)
            : base(parent, item => item.Parent, (item, value) => item.Parent = value)
        {
        }

        /// <summary>The line item with this id, or null.</summary>
        public LineItem FindItem(int lineItemId)
        {
            foreach (var item in this)
            {
                if (item.LineItemId == lineItemId) return item;
            }
            return null;
        }

        /// <summary>The first line item for this catalog entry code, or null.</summary>
        public LineItem FindItemByCatalogEntryId(string catalogEntryId)
        {
            foreach (var item in this)
            {
                if (string.Equals(item.CatalogEntryId, catalogEntryId, System.StringComparison.Ordinal)) return item;
            }
            return null;
        }

        protected override void Attach(LineItem item)
        {
            if (item == null) return;
            base.Attach(item);
            // A line item not yet stored gets the next free id within its form.
            if (item.LineItemId == 0)
            {
                int max = 0;
                foreach (var other in this)
                {
                    if (other.LineItemId > max) max = other.LineItemId;
                }
                // Ids here count up from the highest id already in the same form, so line items in
                // two forms of one order can share an id; in the real library the database assigns
                // line item ids when the order is saved.
                item.LineItemId = max + 1;
            }
        }
    }

    public class ShipmentCollection : OrderChildCollection<Shipment, OrderForm>
    {
        public ShipmentCollection(OrderForm parent)
            : base(parent, item => item.Parent, (item, value) => item.Parent = value)
        {
        }

        /// <summary>Creates a shipment, adds it to this collection and returns it.</summary>
        public Shipment AddNew()
        {
            var shipment = new Shipment();
            Add(shipment);
            return shipment;
        }
    }

    public class PaymentCollection : OrderChildCollection<Payment, OrderForm>
    {
        public PaymentCollection(OrderForm parent)
            : base(parent, item => item.Parent, (item, value) => item.Parent = value)
        {
        }
    }

    public class OrderFormDiscountCollection : OrderObjectCollection<OrderFormDiscount>
    {
    }

    public class LineItemDiscountCollection : OrderObjectCollection<LineItemDiscount>
    {
    }
}
