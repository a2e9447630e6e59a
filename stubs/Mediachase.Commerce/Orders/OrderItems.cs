// Stand-in for the commerce host library (Mediachase.Commerce.Orders): line items, shipments, payments and discounts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mediachase.MetaDataPlus;

namespace Mediachase.Commerce.Orders
{
    public class LineItem : MetaObject
    {
        public LineItem()
        {
            Discounts = new LineItemDiscountCollection();
        }

        public OrderForm Parent { get; internal set; }
        public int LineItemId { get; set; }

        public int Id
        {
            get { return LineItemId; }
        }

        /// <summary>The catalog entry code.</summary>
        public string CatalogEntryId { get; set; }
        public string DisplayName { get; set; }
        public string WarehouseCode { get; set; }
        public decimal Quantity { get; set; }
        public decimal OldQuantity { get; set; }
        public decimal ListPrice { get; set; }
        public decimal ExtendedPrice { get; set; }
        public decimal LineItemDiscountAmount { get; set; }
        public decimal OrderLevelDiscountAmount { get; set; }
        public LineItemDiscountCollection Discounts { get; private set; }

        /// <summary>A detached copy (no parent, no id) with copies of the discounts.</summary>
        internal LineItem Copy()
        {
            var copy = (LineItem)MemberwiseClone();
            copy.Parent = null;
            copy.LineItemId = 0;
            copy.Discounts = new LineItemDiscountCollection();
            foreach (var discount in Discounts)
            {
                copy.Discounts.Add((LineItemDiscount)discount.Copy());
            }
            return copy;
        }

        public override void Delete()
        {
            base.Delete();
            if (Parent != null) Parent.LineItems.Remove(this);
        }
    }

    /// <summary>
    /// A shipment holds indexes into its form's LineItems, each with the quantity shipped; an index added
    /// without a quantity ships the whole line item.
    /// </summary>
    public class Shipment : MetaObject
    {
        private readonly List<int> _indexes = new List<int>();
        private readonly Dictionary<int, decimal> _quantities = new Dictionary<int, decimal>();

        public OrderForm Parent { get; internal set; }
        public DateTime Created { get; set; }
        public string CreatorId { get; set; }
        public string ShippingAddressId { get; set; }
        public Guid ShippingMethodId { get; set; }
        public string ShippingMethodName { get; set; }
        public string WarehouseCode { get; set; }

        /// <summary>The shipping rate of the shipment's method, in the order's currency (see the workflows).</summary>
        internal decimal ShippingCost { get; set; }

        /// <summary>Whether the shipment holds this line item index.</summary>
        internal bool HasIndex(int index)
        {
            return _indexes.Contains(index);
        }

        /// <summary>The quantity shipped of the line item at this index; 0 when the shipment does not hold it.</summary>
        internal decimal QuantityAt(int index)
        {
            return _indexes.Contains(index) ? GetQuantityAt(index) : 0m;
        }

        /// <summary>Drops the indexes (and their quantities) that match.</summary>
        internal void RemoveIndexes(Func<int, bool> match)
        {
            foreach (var index in _indexes.Where(match).ToArray())
            {
                RemoveLineItemIndex(index);
            }
        }

        /// <summary>Drops the index of a line item removed from the form and moves the later indexes down by one.</summary>
        internal void LineItemRemoved(int index)
        {
            var indexes = _indexes.ToArray();
            var quantities = new Dictionary<int, decimal>(_quantities);
            _indexes.Clear();
            _quantities.Clear();
            foreach (var old in indexes)
            {
                if (old == index) continue;
                var moved = old > index ? old - 1 : old;
                _indexes.Add(moved);
                decimal quantity;
                if (quantities.TryGetValue(old, out quantity)) _quantities[moved] = quantity;
            }
        }

        /// <summary>A detached copy with the same indexes and quantities.</summary>
        internal Shipment Copy()
        {
            var copy = new Shipment
            {
                Created = Created,
                CreatorId = CreatorId,
                ShippingAddressId = ShippingAddressId,
                ShippingMethodId = ShippingMethodId,
                ShippingMethodName = ShippingMethodName,
                WarehouseCode = WarehouseCode,
                ShippingCost = ShippingCost
            };
            copy._indexes.AddRange(_indexes);
            foreach (var pair in _quantities)
            {
                copy._quantities[pair.Key] = pair.Value;
            }
            return copy;
        }

        public string[] LineItemIndexes
        {
            get { return _indexes.Select(i => i.ToString(CultureInfo.InvariantCulture)).ToArray(); }
        }

        public void AddLineItemIndex(int index)
        {
            if (!_indexes.Contains(index)) _indexes.Add(index);
        }

        public void AddLineItemIndex(int index, decimal quantity)
        {
            if (!_indexes.Contains(index))
            {
                _indexes.Add(index);
                _quantities[index] = quantity;
            }
            else
            {
                _quantities[index] = GetQuantityAt(index) + quantity;
            }
        }

        public void RemoveLineItemIndex(int index)
        {
            _indexes.Remove(index);
            _quantities.Remove(index);
        }

        public void RemoveLineItemIndex(int index, decimal quantity)
        {
            if (!_indexes.Contains(index)) return;
            var left = GetQuantityAt(index) - quantity;
            if (left <= 0)
            {
                RemoveLineItemIndex(index);
            }
            else
            {
                _quantities[index] = left;
            }
        }

        public void SetLineItemQuantity(int index, decimal quantity)
        {
            if (!_indexes.Contains(index)) _indexes.Add(index);
            _quantities[index] = quantity;
        }

        /// <summary>The quantity of the line item (by id) in this shipment; 0 when it is not in it.</summary>
        public static decimal GetLineItemQuantity(Shipment shipment, int lineItemId)
        {
            if (shipment == null || shipment.Parent == null) return 0;
            var lineItems = shipment.Parent.LineItems;
            for (int index = 0; index < lineItems.Count; index++)
            {
                if (lineItems[index].LineItemId == lineItemId)
                {
                    return shipment._indexes.Contains(index) ? shipment.GetQuantityAt(index) : 0;
                }
            }
            return 0;
        }

        /// <summary>The line items of the shipment's form that this shipment holds, in index order.</summary>
        public static List<LineItem> GetShipmentLineItems(Shipment shipment)
        {
            var result = new List<LineItem>();
            if (shipment == null || shipment.Parent == null) return result;
            var lineItems = shipment.Parent.LineItems;
            foreach (var index in shipment._indexes.OrderBy(i => i))
            {
                if (index >= 0 && index < lineItems.Count) result.Add(lineItems[index]);
            }
            return result;
        }

        private decimal GetQuantityAt(int index)
        {
            decimal quantity;
            if (_quantities.TryGetValue(index, out quantity)) return quantity;
            var lineItems = Parent != null ? Parent.LineItems : null;
            return lineItems != null && index >= 0 && index < lineItems.Count ? lineItems[index].Quantity : 0;
        }

        public override void Delete()
        {
            base.Delete();
            if (Parent != null) Parent.Shipments.Remove(this);
        }
    }

    public abstract class Payment : MetaObject
    {
        public OrderForm Parent { get; internal set; }
        public Guid PaymentMethodId { get; set; }
        public string PaymentMethodName { get; set; }
        public string TransactionType { get; set; }
        public string BillingAddressId { get; set; }
        public decimal Amount { get; set; }

        /// <summary>Set when the checkout workflow's gateway processed the payment.</summary>
        internal bool Processed { get; set; }

        internal Payment Copy()
        {
            var copy = (Payment)MemberwiseClone();
            copy.Parent = null;
            return copy;
        }

        public override void Delete()
        {
            base.Delete();
            if (Parent != null) Parent.Payments.Remove(this);
        }
    }

    public class GiftCardPayment : Payment
    {
        public string GiftCardNumber { get; set; }
        public string GiftCardSecurityCode { get; set; }
    }

    public class OtherPayment : Payment
    {
    }

    public enum TransactionType
    {
        Authorization
    }

    public abstract class Discount
    {
        public string DiscountCode { get; set; }
        public decimal DiscountAmount { get; set; }

        internal Discount Copy()
        {
            return (Discount)MemberwiseClone();
        }
    }

    public class OrderFormDiscount : Discount
    {
    }

    public class LineItemDiscount : Discount
    {
    }
}
