using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Website.Helpers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Cross-sell products of the basket's lines, each with a button that adds it to the basket.
    /// </summary>
    /// <remarks>
    /// Each row of CrossSellList holds a button with CommandName "AddToBasket" and the item's
    /// ProductCode as CommandArgument.
    /// </remarks>
    public partial class YouMayAlsoLike : ControlBase
    {
        public delegate void UpdateControlHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised after a product has been added to the basket.
        /// </summary>
        public event UpdateControlHandler UpdateControl;

        private const string AddToBasketCommand = "AddToBasket";
        private const string MaxItemsProperty = "YouMayAlsoLike_MaxItems";

        protected override void OnInit(EventArgs e)
        {
            CrossSellList.ItemCommand += new RepeaterCommandEventHandler(CrossSellList_ItemCommand);

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                UpdateCrossSellData();
            }
        }

        /// <summary>
        /// Binds the cross-sell products of the lines now in the basket, leaving out products that
        /// are already in it; the control is hidden when there are none.
        /// </summary>
        public void UpdateCrossSellData()
        {
            // A new helper, so lines added or removed earlier in this request are seen.
            var basketCodes = new CartHelper(Cart.DefaultName).LineItems.Select(item => item.CatalogEntryId).ToList();
            var controller = new YouMayAlsoLikeController();
            int maxItems = MaxItems;

            var items = basketCodes
                .SelectMany(code => controller.GetAssociatedProducts(code, maxItems).Items ?? Enumerable.Empty<AssociationItem>())
                .Where(item => !string.IsNullOrEmpty(item.ProductCode) && !basketCodes.Contains(item.ProductCode))
                .GroupBy(item => item.ProductCode)
                .Select(group => group.First())
                .Take(maxItems)
                .ToList();

            CrossSellList.DataSource = items;
            CrossSellList.DataBind();
            Visible = items.Count > 0;
        }

        private void CrossSellList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            if (e.CommandName != AddToBasketCommand)
            {
                return;
            }

            new CartController().AddToCart(Convert.ToString(e.CommandArgument, CultureInfo.InvariantCulture), 1);

            if (UpdateControl != null)
            {
                UpdateControl(this, EventArgs.Empty);
            }

            UpdateCrossSellData();
        }

        /// <summary>
        /// The start page's "YouMayAlsoLike_MaxItems", as on the product page; -1 when unset.
        /// </summary>
        private int MaxItems
        {
            get
            {
                var property = StartPageData.Property[MaxItemsProperty];
                if (property != null && !property.IsNull && property.PropertyValueType == typeof(int))
                {
                    return (int)property.Value;
                }

                return -1;
            }
        }
    }
}
