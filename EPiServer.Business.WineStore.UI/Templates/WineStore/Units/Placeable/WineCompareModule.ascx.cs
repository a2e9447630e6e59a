/*
 * Product comparison view, split into tabs by meta class. CurrentMetaClassName decides the active
 * tab from the cached value, the "mc" query string value and the helper delegates for the compared
 * products and classes. ProductsToCompare and CurrentMetaClass are then loaded lazily from that
 * name. OnInit attaches ItemCreated handlers before any binding. Page_Load either binds every
 * repeater through BindData or shows the empty panel. The remove and clear commands update the
 * compare cookie and redirect to the same URL, so the next request rebuilds the view from the
 * updated cookie.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Core;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.Commerce.Extensions;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Website.Helpers;
using Mediachase.MetaDataPlus.Configurator;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Catalog.Managers;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EPiServer.PlugIn;
using Mediachase.Commerce.Catalog.Dto;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// This defines the code behind class for the Wine Compare control.
    /// </summary>
    public class WineCompareModule : ControlBase
    {
        #region Constants
        /// <summary>
        /// The constants starting with a space are appended after another class name. For example,
        /// an even row with equal values gets "enoComparePropertyRow enoCompareSameProperty".
        /// </summary>
        private const string EVEN_ROW_CLASS_NAME = "enoComparePropertyRow";
        private const string EQUAL_VALUE_CLASS_NAME = " enoCompareSameProperty";
        private const string BOTTOM_ROW_CLASS_NAME = " enoCompareBottom";
        /// <summary>
        /// The IDs below must match the control IDs inside the repeater templates, because
        /// FindControl looks them up by these strings.
        /// </summary>
        private const string PRODUCT_QUANTITY_CONTROL_ID = "ProductQuantity";
        private const string ADD_TO_BASKET_HYPERLINK_ID = "AddToBasket";
        private const string COMPARE_GROUP_CONTROL_ID = "CompareGroup";
        private const string LABEL_COMPARE_GROUP_CONTROL_ID = "labelCompareGroup";
        private const string HYPER_LINK_CLASS_NAME = "enoCompareNoActive";
        private const string TAB_SEPARATOR_CLASS_NAME = "enoCompareTabEx";
        private const string LABEL_CLASS_NAME = "enoCompareActive";
        private const string LIST_COMPARE_GROUP_CONTROL_ID = "liCompareGroup";
        private const string BUTTON_ENABLED_CLASS = "enoLargeButton";
        private const string BUTTON_DISABLED_CLASS = "enoLargeButtonDisable";
        /// <summary>
        /// {0} receives the meta class name, so the link switches tabs in the browser through the
        /// compare script.
        /// </summary>
        private const string CHANGE_TAB_SCRIPT = @"javascript:CSCompareProducts.OpenCompareView('{0}');";
        private const string CLASS_ATTRIBUTE = "class";
        #endregion

        #region Controls
        /// <summary>
        /// This defines the empty panel, which is visible when no products have been chosen to be compared.
        /// </summary>
        protected Panel EmptyPanel;

        /// <summary>
        /// This defines the compare product panel. This panel is visible when products has been chosen to
        /// be compared.
        /// </summary>
        protected Panel CompareProductsPanel;

        /// <summary>
        /// This defines a list of all compare product tabs. Compare product tabs are visible when products
        /// has been chosen to be compared.
        /// </summary>
        protected Repeater CompareGroupsRepeater;

        /// <summary>
        /// This defines a list of all images of the chosen wines.
        /// </summary>
        protected Repeater RepeaterProductImage;

        /// <summary>
        /// This defines a list of all wine summaries of the chosen wines.
        /// </summary>
        protected Repeater RepeaterProductSummary;

        /// <summary>
        /// This defines a list of all wine prices of the chosen wines.
        /// </summary>
        protected Repeater RepeaterProductPrice;

        /// <summary>
        /// This defines a list of all wine descriptions of the chosen wines.
        /// </summary>
        protected Repeater RepeaterProductDescription;

        /// <summary>
        /// This defines a list of all wine quantities of the chosen wines.
        /// </summary>
        protected Repeater RepeaterProductQuantity;

        /// <summary>
        /// This defines a list of all wine features of the chosen wines.
        /// </summary>
        protected Repeater RepeaterProductDetail;

        /// <summary>
        /// This defines a button which can remove compare tabs.
        /// </summary>
        protected LinkButton ClearCompareButton;
        #endregion

        #region primary fields
        /// <summary>
        /// Kept between reads of CurrentMetaClassName and passed back into the helper each time.
        /// </summary>
        private string _currentMetaClassName;
        /// <summary>
        /// Helpers are created once per control instance and shared by all methods in the request.
        /// </summary>
        private ProductHelper _productHelper = new ProductHelper();
        private RatingHelper _ratingHelper = new RatingHelper();
        #endregion

        #region properties
        /// <summary>
        /// This is the name of the current compare tab.
        /// </summary>
        public string CurrentMetaClassName 
        {
            get
            {
                // Recomputed on every read, not cached outright. The previous value, the "mc"
                // query value and two method-group delegates go to GetMetaClassName, and the
                // result is stored back.
                _currentMetaClassName = _productHelper.GetMetaClassName(_currentMetaClassName, Request.QueryString["mc"],
                                                                        CommonHelper.GetCompareProducts, CommonHelper.GetCompareMetaClasses);
                return _currentMetaClassName;
            }
        }

        /// <summary>
        /// This is the current compare tab.
        /// </summary>
        private MetaClass _currentMetaClass = null;
        public MetaClass CurrentMetaClass 
        {
            get
            {
                // Only a successful load is cached. A null result is tried again on the next read.
                if (_currentMetaClass == null)
                {
                    try
                    {
                        // Any exception from loading is swallowed and the getter returns null.
                        // GetCompareFeatureList then receives null.
                        _currentMetaClass = MetaClass.Load(CatalogContext.MetaDataContext, CurrentMetaClassName);
                    }
                    catch {}
                }
                return _currentMetaClass;
            }
        }

        /// <summary>
        /// This is a list of all products which are being compared.
        /// </summary>
        private Entry[] _productsToCompare;
        public Entry[] ProductsToCompare
        {
            get
            {
                // Stays null while no meta class name is available. Page_Load checks both
                // conditions before binding.
                if (_productsToCompare == null && !string.IsNullOrEmpty(CurrentMetaClassName))
                {
                    // Takes the Entry array from the compare products for the current class. The
                    // array is cached for the rest of the request.
                    _productsToCompare = CommonHelper.GetCompareProducts(CurrentMetaClassName).Entry;
                }

                return _productsToCompare;
            }
        }
        #endregion

        /// <summary>
        /// Returns the rating of the given wine
        /// </summary>
        /// <param name="entryID">This is the entry id</param>
        /// <returns>Returns the rating of the given wine (the number of graders)</returns>
        protected string GetRate(string entryID)
        {
            // Passes the id straight through to RatingHelper and returns its rounded rating text.
            return _ratingHelper.GetRoundedRating(entryID);
        }

        /// <summary>
        /// Removes the given product from the compare list
        /// </summary>
        /// <param name="sender">This is the button which sent the event</param>
        /// <param name="e">This are the event arguments. Contains information about the meta class
        /// name and the product id of the product to delete</param>
        public void removeButton_Command(object sender, CommandEventArgs e)
        {
            // The command argument carries two parts separated by ';'. Any other count leaves the
            // cookie untouched but still redirects.
            string[] parameters = ((string)e.CommandArgument).Split(';');
            if (parameters.Length == 2)
            {
                CommonHelper.RemoveProductFromCookie(parameters[0], parameters[1]);
            }

            // Redirecting to the raw URL makes a fresh GET, which rebinds from the updated cookie
            // and does not repeat the postback.
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Clears the whole compare list
        /// </summary>
        /// <param name="sender">This is the button which sent the event</param>
        /// <param name="e">These are the event arguments</param>
        protected void ClearCompareButton_Click(object sender, EventArgs e)
        {
            // Empties every compare group at once, not only the current tab.
            CommonHelper.ClearCompareCookie();
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Gets the url of the given page
        /// </summary>
        public string PageUrl
        {
            get
            {
                // Starts from the current page's internal link.
                var result = new UrlBuilder(CurrentPage.LinkURL);
                // The rewrite provider converts the link to its external form in place, encoding
                // with UTF-8.
                EPiServer.Global.UrlRewriteProvider.ConvertToExternal(result, CurrentPage.PageLink, System.Text.Encoding.UTF8);
                return result.ToString();
            }
        }

		/// <summary>
		/// This is the servicel url
		/// </summary>
		/// <value>The cart service URL.</value>
		protected string CartServiceUrl
		{
			get
			{
				return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/CartService.svc/");
			}
		}

        /// <summary>
        /// Page_Load handles the event which will be performed when the page
        /// is loaded. It shows the compared products, or the empty panel when
        /// there is nothing to compare.
        /// </summary>
        /// <param name="sender">The object which raised the event</param>
        /// <param name="e">The arguments for the event</param>
        protected void Page_Load(object sender, EventArgs e)
        {

            // Both values are needed. A class name with no compare products still shows the empty
            // panel.
            if (!string.IsNullOrEmpty(CurrentMetaClassName) && ProductsToCompare != null )
            {
                BindData();
                // The compare panel is shown only after binding succeeds, so it never renders with
                // unbound repeaters.
                CompareProductsPanel.Visible = true;
                EmptyPanel.Visible = false;
            }
            else
            {
                CompareProductsPanel.Visible = false;
                EmptyPanel.Visible = true;
            }
        }

        /// <summary>
        /// This method binds all data to the controls. After this method has been performed
        /// it should not be necessary to make any changes to any control.
        /// </summary>
        private void BindData()
        {
            // The array is read once into a local, so every repeater below gets the same instance.
            Entry[] productsToCompare = ProductsToCompare;
            // Every compare group is listed as a tab, not only the current one.
            string[] compareMetaClasses = CommonHelper.GetCompareMetaClasses();

            // Binding this repeater fires CompareGroupsRepeater_ItemCreated for each group name.
            CompareGroupsRepeater.DataSource = compareMetaClasses;
            CompareGroupsRepeater.DataBind();

            RepeaterProductSummary.DataSource = productsToCompare;
            RepeaterProductSummary.DataBind();

            RepeaterProductImage.DataSource = productsToCompare;
            RepeaterProductImage.DataBind();

            RepeaterProductPrice.DataSource = productsToCompare;
            RepeaterProductPrice.DataBind();

            RepeaterProductDescription.DataSource = productsToCompare;
            RepeaterProductDescription.DataBind();

            // Binding this repeater fires RepeaterProductQuantity_ItemCreated, which fills each
            // quantity list.
            RepeaterProductQuantity.DataSource = productsToCompare;
            RepeaterProductQuantity.DataBind();

            // The feature rows are built from the current meta class and the products.
            // GetRowClassName later reads this DataSource back and casts it to
            // Collection<CompareFeature>.
            RepeaterProductDetail.DataSource = _productHelper.GetCompareFeatureList(CurrentMetaClass, ProductsToCompare);
            RepeaterProductDetail.DataBind();
        }
 
        #region OnInit

        /// <summary>
        /// OnInit adds the events to the repeaters, when this control is created.
        /// </summary>
        /// <param name="e">The arguments for the event. (EventArgs.Empty)</param>
        protected override void OnInit(EventArgs e)
        {
            // When the metadata context does not follow the UI culture, its language is pinned to
            // the thread's current culture, so meta class names and values load in that language.
            if (!CatalogContext.MetaDataContext.UseCurrentUICulture)
                CatalogContext.MetaDataContext.Language = System.Threading.Thread.CurrentThread.CurrentCulture.Name;

            // The repeaters must exist before handlers can be attached to them.
            EnsureChildControls();
            // The handlers are attached in OnInit, before Page_Load binds, so every item created
            // by that binding runs through them.
            CompareGroupsRepeater.ItemCreated += new RepeaterItemEventHandler(CompareGroupsRepeater_ItemCreated);
            RepeaterProductQuantity.ItemCreated += new RepeaterItemEventHandler(RepeaterProductQuantity_ItemCreated);
            // The base initialization runs after the handlers are attached.
            base.OnInit(e);
        }

        /// <summary>
        /// This method will be performed when the control is loaded. Here
        /// the wish list script is registered.
        /// </summary>
        /// <param name="e">The arguments for the event. (EventArgs.Empty)</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Uses the same key as the search results control, so the wish-list script is not
            // duplicated when both controls are on a page.
            Page.RegisterClientScriptFile("jquery.addtowishlist.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.addtowishlist.js"));
        }

        /// <summary>
        /// This method will be performed when the repeater for the product quantity is created.
        /// Here the drop down list will be populated. This is necessary because the drop down
        /// list must be populated before view state is loaded.
        /// </summary>
        /// <param name="sender">The object which sentt the event. In this case the repeater</param>
        /// <param name="e">The arguments for the event.</param>
        private void RepeaterProductQuantity_ItemCreated(object sender, RepeaterItemEventArgs e)
        {
            var product = e.Item.DataItem as Entry;
            // ItemCreated also fires for items with no Entry data item, such as header or footer
            // items or items rebuilt without binding. Those are skipped.
            if (product == null)
            {
                return;
            }

            var ddl = e.Item.FindControl(PRODUCT_QUANTITY_CONTROL_ID) as DropDownList;
            var addToBasketHyperLink = e.Item.FindControl(ADD_TO_BASKET_HYPERLINK_ID) as HyperLink;

            // Quantities are computed against the default cart, so amounts already in the cart can
            // affect the choices offered.
            List<int> quantities = _productHelper.GetQuantities(product, new CartHelper(Cart.DefaultName)).ToList();

            if (quantities != null && quantities.Count > 0)
            {
                ddl.DataSource = quantities;
                ddl.DataBind();
                // The first quantity is preselected.
                ddl.SelectedIndex = 0;
            }
            else
            {
                ddl.Enabled = false;
                // With no quantities available, the list is disabled and the button's enabled CSS
                // class is swapped for the disabled one. The rest of its class string is kept.
                addToBasketHyperLink.CssClass = addToBasketHyperLink.CssClass.Replace(BUTTON_ENABLED_CLASS, BUTTON_DISABLED_CLASS);
            }

            // The add-to-basket link has no NavigateUrl set here, so the pointer style is added to
            // make it look clickable.
            addToBasketHyperLink.Attributes.Add("style", "cursor: pointer;");

            // The data-* attributes carry the product code, its HTML-encoded display name, the
            // thumbnail and the resolved product page URL, for client script to read when adding
            // to the basket.
            addToBasketHyperLink.Attributes.Add("data-code", product.ID);
            addToBasketHyperLink.Attributes.Add("data-name", Server.HtmlEncode(StoreHelper.GetEntryDisplayName(product)));
            addToBasketHyperLink.Attributes.Add("data-image", product.GetThumbnailImageLink());
            addToBasketHyperLink.Attributes.Add("data-productpagelink", UriSupport.ResolveUrlBySettings(StoreHelper.GetEntryUrl(product)));
        }

        /// <summary>
        /// This method will be performed when the repeater for the compare groups is created.
        /// Here the compare group will be populated.
        /// </summary>
        /// <param name="sender">The object which sentt the event. In this case the repeater</param>
        /// <param name="e">The arguments for the event.</param>
        private void CompareGroupsRepeater_ItemCreated(object sender, RepeaterItemEventArgs e)
        {
            string metaClassName = e.Item.DataItem as string;
            // Items with no group name, such as non-data items, are left unchanged.
            if (string.IsNullOrEmpty(metaClassName))
            {
                return;
            }

            HyperLink compareGroupLink = e.Item.FindControl(COMPARE_GROUP_CONTROL_ID) as HyperLink;
            Label compareGroupLabel = e.Item.FindControl(LABEL_COMPARE_GROUP_CONTROL_ID) as Label;
            HtmlGenericControl li = e.Item.FindControl(LIST_COMPARE_GROUP_CONTROL_ID) as HtmlGenericControl;

            // The class's friendly name is used for display when the meta class loads. Otherwise
            // the raw name is shown.
            MetaClass metaClass = MetaClass.Load(CatalogContext.MetaDataContext, metaClassName);
            string metaClassNameToPresent = metaClass != null ? metaClass.FriendlyName : metaClassName;

            // Case-insensitive match against the active tab. The active tab shows a label, and
            // every other tab shows a link.
            if (string.Compare(metaClassName, CurrentMetaClassName, true) == 0)
            {
                compareGroupLabel.Visible = true;
                compareGroupLabel.Text = metaClassNameToPresent;
                compareGroupLink.Visible = false;
                li.Attributes.Add(CLASS_ATTRIBUTE, LABEL_CLASS_NAME);
            }
            else
            {
                compareGroupLabel.Visible = false;
                compareGroupLink.Visible = true;
                compareGroupLink.Text = metaClassNameToPresent;
                li.Attributes.Add(CLASS_ATTRIBUTE, HYPER_LINK_CLASS_NAME);
            }

            // Attributes.Add replaces the class value, so tabs after the first have the separator
            // class appended to it. For example, a second inactive tab ends up as
            // "enoCompareNoActive enoCompareTabEx".
            if ((e.Item.ItemIndex > 0))
            {
                li.Attributes.Add(CLASS_ATTRIBUTE, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", li.Attributes[CLASS_ATTRIBUTE], TAB_SEPARATOR_CLASS_NAME));
            }

            // Only visible links get the tab-switching script, so the active tab's hidden link has
            // no target.
            if (!string.IsNullOrEmpty(metaClassName) && compareGroupLink != null && compareGroupLink.Visible)
            {
                compareGroupLink.NavigateUrl = string.Format(CHANGE_TAB_SCRIPT, metaClassName);
            }
        }
        #endregion

        /// <summary>
        /// Returns the class name for the wine feature row, depending on which class
        /// name the elements has
        /// </summary>
        /// <param name="dataItem">This is the data item for the element (the data bound to this element).
        /// It is a CompareFeature element</param>
        /// <param name="itemIndex">This is the index of the element. If the index is even then the
        /// "even row" class will be added to the row</param>
        /// <returns>The class name of the element</returns>
        public string GetRowClassName(object dataItem, int itemIndex)
        {
            StringBuilder sb = new StringBuilder();

            // Even indexes get the striped row class. Index 0 counts as even.
            sb.Append((itemIndex % 2 == 0) ? EVEN_ROW_CLASS_NAME : string.Empty);
            // Marks rows where every compared product has the same value.
            sb.Append(((CompareFeature)dataItem).EqualValues ? EQUAL_VALUE_CLASS_NAME : string.Empty);
            // With three features, the item at index 2 also gets the bottom class, for example
            // "enoComparePropertyRow enoCompareBottom". An odd middle row with differing values
            // gets an empty class.
            sb.Append((itemIndex == ((Collection<CompareFeature>)RepeaterProductDetail.DataSource).Count-1) ? BOTTOM_ROW_CLASS_NAME : string.Empty);

            return sb.ToString();
        }

        /// <summary>
        /// Gets the short description of the given entry
        /// </summary>
        /// <param name="entry">This is the entry which the description should be taken from</param>
        /// <returns>A short description of the given entry</returns>
        public string GetProductDescription(Entry entry)
        {
            // Passes the 200-character limit to the helper and HTML-encodes the returned text.
            return Server.HtmlEncode(_productHelper.GetProductDescription(entry, MAX_DESCRIPTION_CHAR));
        }

        /// <summary>
        /// This defines the maximum number of description characters
        /// </summary>
        public const int MAX_DESCRIPTION_CHAR = 200;
    }
}
