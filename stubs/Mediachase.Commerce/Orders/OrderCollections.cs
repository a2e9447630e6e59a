// Stand-in for the commerce host library (Mediachase.Commerce.Orders): the typed child collections of order objects.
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

    public class OrderFormCollection : OrderObjectCollection<OrderForm>
    {
        private readonly OrderGroup _parent;

        public OrderFormCollection(OrderGroup parent)
        {
            _parent = parent;
        }

        protected override void Attach(OrderForm item)
        {
            if (item != null) item.Parent = _parent;
        }

        protected override void Detach(OrderForm item)
        {
            if (item != null && item.Parent == _parent) item.Parent = null;
        }
    }

    public class OrderAddressCollection : OrderObjectCollection<OrderAddress>
    {
        private readonly OrderGroup _parent;

        public OrderAddressCollection(OrderGroup parent)
        {
            _parent = parent;
        }

        protected override void Attach(OrderAddress item)
        {
            if (item != null) item.Parent = _parent;
        }

        protected override void Detach(OrderAddress item)
        {
            if (item != null && item.Parent == _parent) item.Parent = null;
        }
    }

    public class LineItemCollection : OrderObjectCollection<LineItem>
    {
        private readonly OrderForm _parent;

        public LineItemCollection(OrderForm parent)
        {
            _parent = parent;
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
            item.Parent = _parent;
            // A line item not yet stored gets the next free id within its form.
            if (item.LineItemId == 0)
            {
                int max = 0;
                foreach (var other in this)
                {
                    if (other.LineItemId > max) max = other.LineItemId;
                }
                item.LineItemId = max + 1;
            }
        }

        protected override void Detach(LineItem item)
        {
            if (item != null && item.Parent == _parent) item.Parent = null;
        }
    }

    public class ShipmentCollection : OrderObjectCollection<Shipment>
    {
        private readonly OrderForm _parent;

        public ShipmentCollection(OrderForm parent)
        {
            _parent = parent;
        }

        /// <summary>Creates a shipment, adds it to this collection and returns it.</summary>
        public Shipment AddNew()
        {
            var shipment = new Shipment();
            Add(shipment);
            return shipment;
        }

        protected override void Attach(Shipment item)
        {
            if (item != null) item.Parent = _parent;
        }

        protected override void Detach(Shipment item)
        {
            if (item != null && item.Parent == _parent) item.Parent = null;
        }
    }

    public class PaymentCollection : OrderObjectCollection<Payment>
    {
        private readonly OrderForm _parent;

        public PaymentCollection(OrderForm parent)
        {
            _parent = parent;
        }

        protected override void Attach(Payment item)
        {
            if (item != null) item.Parent = _parent;
        }

        protected override void Detach(Payment item)
        {
            if (item != null && item.Parent == _parent) item.Parent = null;
        }
    }

    public class OrderFormDiscountCollection : OrderObjectCollection<OrderFormDiscount>
    {
    }

    public class LineItemDiscountCollection : OrderObjectCollection<LineItemDiscount>
    {
    }
}
