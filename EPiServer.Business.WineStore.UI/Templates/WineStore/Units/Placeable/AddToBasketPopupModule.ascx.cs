/*
 * On load it registers the jQuery UI scripts and stylesheet for a dialog, plus the add-to-basket
 * script and its stylesheet. It also gives the markup the cart service URL and the link to the
 * shopping basket page.
 */
using System;
using EPiServer.Business.Commerce.Extensions;
using System.Web.UI;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public class AddToBasketPopupModule : ControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The jQuery UI files are listed core, widget, mouse, position, dialog, so each one
            // follows the files it depends on. Keep that order when adding files.
            this.Page.RegisterClientScriptFile("jquery.ui.core.min.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.ui.core.min.js"));
            this.Page.RegisterClientScriptFile("jquery.ui.widget.min.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.ui.widget.min.js"));
            this.Page.RegisterClientScriptFile("jquery.ui.mouse.min.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.ui.mouse.min.js"));
            this.Page.RegisterClientScriptFile("jquery.ui.position.min.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.ui.position.min.js"));
            this.Page.RegisterClientScriptFile("jquery.ui.dialog.min.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.ui.dialog.min.js"));
            this.Page.RegisterClientScriptFile("jquery.addtobasket.js", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.addtobasket.js"));
            this.Page.RegisterStyleSheetFile("jqueryui.css", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Styles/jqueryui.css"));
            this.Page.RegisterStyleSheetFile("AddToCart.css", EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Styles/AddToCart.css"));
        }

        protected string CartServiceUrl
        {
            get
            {
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/CartService.svc/");
            }
        }

        protected string ShoppingCartUrl
        {
            get {
                // Read from the ShoppingBasketPage page-link property of the site's start page,
                // through the base-class helper.
                return GetPageLinkValueFromStartPage("ShoppingBasketPage");
            }
        }
    }
}
