/*
 * Base for buy module controls. It holds the catalog Entry being sold and gives the markup
 * resolved URLs for the buy module and cart services, the entry's product page link and a
 * JavaScript-encoded display name. It also registers the buy module script when the control loads.
 */
using System;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.WineStore.Helpers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Website.Helpers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units
{
    public class BuyModuleControlBase : ControlBase
    {
        private Entry _entry;
        public Entry Entry
        {
            get
            {
                return _entry;
            }
            set
            {
                _entry = value;
            }
        }
        protected string BuyModuleServiceUrl
        {
            get
            {
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/BuyModuleService.svc/");
            }
        }

        protected string CartServiceUrl
        {
            get
            {
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/CartService.svc/");
            }
        }

        protected string ProductPageLink
        {
            get
            {
                // Depends on Entry having been set before the markup reads it.
                return EPiServer.UriSupport.ResolveUrlBySettings(StoreHelper.GetEntryUrl(Entry));
            }
        }

        protected string ProductDisplayName
        {
            get
            {
                // Encoded for JavaScript so the name can sit inside a script string.
                return StoreHelper.GetEntryDisplayName(Entry).ToJavaScriptEncoded();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Registered after the base OnLoad, on every load of the control.
            Page.RegisterClientScriptFile("jquery.buymodule.js",
                EPiServer.UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.buymodule.js"));

        }

    }
}
