/*
 * Code-behind for one favourite-product tile. It supplies the cart service URL, a rounded rating,
 * translated add-to-cart text, the entry's detail URL and a JavaScript-encoded display name for
 * data binding, and binds once on the first request. It also keeps the page title unchanged when
 * the base class renders headers.
 */
using System;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Core;
using Mediachase.Commerce.Website.BaseControls;
using Mediachase.Commerce.Website.Helpers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.DisplayTemplates
{
    public class FavouriteProductTemplate : BaseEntryTemplate
    {
        protected string CartServiceUrl
        {
            get
            {
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/CartService.svc/");
            }
        }

        protected string Round05RatedValue
        {
            get
            {
                // Creates a new RatingHelper and asks it for Entry.ID's rounded rating on every
                // read.
                return new RatingHelper().GetRoundedRating(Entry.ID);
            }
        }

        #region Translate Property
        protected string AddToBasketText
        {
            get
            {
                return LanguageManager.Instance.Translate("/WineStore/Home/AddToCart");
            }
        }

        protected string ProductDetailUrl
        {
            get
            {
                return EPiServer.UriSupport.ResolveUrlBySettings(StoreHelper.GetEntryUrl(this.Entry));
            }
        }

        protected string ProductName
        {
            get
            {
                // JavaScript-encoded, so the name is meant for use inside script strings.
                return Mediachase.Commerce.Website.Helpers.StoreHelper.GetEntryDisplayName(this.Entry).ToJavaScriptEncoded();
            }
        }
        #endregion

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding happens only on the first request; postbacks do not rebind.
            if (!IsPostBack)
            {
                DataBind();
            }
        }

        protected override void RenderHeaders()
        {
            if (Page.Header != null)
            {
                // The title is saved before base.RenderHeaders and put back after it, so whatever
                // the base call writes leaves the page title as it was. Without a server-side
                // head, no headers are rendered.
                string pageTitle = Page.Title;
                base.RenderHeaders();
                Page.Title = pageTitle;
            }
        }

        #endregion
    }
}
