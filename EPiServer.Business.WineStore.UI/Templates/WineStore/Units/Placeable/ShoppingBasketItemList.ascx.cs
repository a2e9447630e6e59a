using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using Mediachase.Commerce.Orders;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Lists the basket lines with an editable quantity and a remove command for each.
    /// </summary>
    /// <remarks>
    /// Each row of ItemList holds a TextBox "Quantity", a HiddenField "LineItemCode" with the line's
    /// catalog entry code, and a button with CommandName "Remove" and the code as CommandArgument.
    /// </remarks>
    public partial class ShoppingBasketItemList : ShoppingBasketControlBase
    {
        public delegate void UpdateControlHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised after the basket has changed, so the page can update the other basket controls.
        /// </summary>
        public event UpdateControlHandler UpdateControl;

        private const string QuantityControlId = "Quantity";
        private const string LineItemCodeControlId = "LineItemCode";
        private const string RemoveCommand = "Remove";

        protected override void OnInit(EventArgs e)
        {
            ItemList.ItemCommand += new RepeaterCommandEventHandler(ItemList_ItemCommand);

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // On postbacks the rows come back from view state until the basket is updated.
            if (!IsPostBack)
            {
                BindItems();
            }
        }

        /// <summary>
        /// Updates the basket from the rows and raises UpdateControl.
        /// </summary>
        public void UpdateShoppingBasket()
        {
            UpdateShoppingBasket(true);
        }

        /// <summary>
        /// Writes the quantities typed in the rows into the cart, validates the cart and binds the
        /// rows again. UpdateControl is raised only when raiseUpdateControl is true, so a handler of
        /// that event calls this with false.
        /// </summary>
        public void UpdateShoppingBasket(bool raiseUpdateControl)
        {
            UpdateQuantities();
            BindItems();

            if (raiseUpdateControl && UpdateControl != null)
            {
                UpdateControl(this, EventArgs.Empty);
            }
        }

        private void ItemList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            if (e.CommandName != RemoveCommand)
            {
                return;
            }

            LineItem lineItem = FindLineItem(Convert.ToString(e.CommandArgument, CultureInfo.InvariantCulture));
            if (lineItem != null)
            {
                lineItem.Delete();
                if (CartHelper.IsEmpty)
                {
                    CartHelper.Delete();
                }
                CartHelper.Cart.AcceptChanges();
            }

            UpdateShoppingBasket();
        }

        /// <summary>
        /// Rows whose line is gone or whose quantity is not a positive whole number are skipped.
        /// </summary>
        private void UpdateQuantities()
        {
            bool isChanged = false;
            foreach (RepeaterItem row in ItemList.Items)
            {
                var quantityBox = row.FindControl(QuantityControlId) as TextBox;
                var codeField = row.FindControl(LineItemCodeControlId) as HiddenField;
                if (quantityBox == null || codeField == null)
                {
                    continue;
                }

                int quantity;
                LineItem lineItem = FindLineItem(codeField.Value);
                if (lineItem != null && int.TryParse(quantityBox.Text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out quantity) && quantity > 0 && lineItem.Quantity != quantity)
                {
                    lineItem.Quantity = quantity;
                    isChanged = true;
                }
            }

            if (isChanged)
            {
                CartHelper.Cart.AcceptChanges();
            }
        }

        private LineItem FindLineItem(string catalogEntryCode)
        {
            return CartHelper.LineItems.FirstOrDefault(item => item.CatalogEntryId == catalogEntryCode);
        }

        private void BindItems()
        {
            ItemList.DataSource = GetItemsInShoppingBasket(true).ToList();
            ItemList.DataBind();
        }
    }
}
