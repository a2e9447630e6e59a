/*
 * Server side of a product review widget. It gives the markup the rating and comment service URLs
 * and the image folder, and reports whether the signed-in user has already rated the catalog entry
 * on the current page. On load it registers the rating and comment scripts and a stylesheet, then
 * writes the current user's serialized profile into the page as CommerceSite.CurrentUserProfile,
 * escaped by EncodeJavaScriptString so it fits inside a single-quoted script literal.
 */
using System;
using System.Globalization;
using System.Text;
using System.Web.UI;
using EPiServer.Business.Commerce.DynamicEntities;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Common;
using EPiServer.Common.Rating;
using UriSupport = EPiServer.UriSupport;
using EPiServer.Common.Security;
using EPiServer.Common.Settings;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public class AddReviewModule : ControlBase
    {
        private IUser _currentUser;

        protected string ProductRatingServiceUrl
        {
            get { return ResolveUrl("~/Services/ProductRating.svc"); }
        }

        protected string ProductCommentServiceUrl
        {
            get { return ResolveUrl("~/Services/RecentReviewsService.svc"); }
        }

        protected string ImagePath
        {
            get{ return ResolveUrl("~/Templates/WineStore/Images/Common/"); }
        }

        /// <summary>
        /// Must be set before Rated is read, because Rated combines it with the current page GUID
        /// to look up the product entity.
        /// </summary>
        public int CatalogEntryId { get; set; }

        protected bool Rated
        {
            get 
            {
                // Returns true only when a product entity exists for this page and entry, a user
                // is signed in, and the rating handler finds a rating by that user. Any missing
                // piece gives false, and the lookups run again on every read.
                ProductEntity productEntity = ProductEntityHandler.GetProductEntity(((EPiServer.PageBase)this.Page).CurrentPage.PageGuid, CatalogEntryId);
                if (productEntity != null && DefaultSecurity.CurrentUser != null)
                {
                    IRating rating = RatingHandler.Instance.GetRating(productEntity, new UserAuthor(DefaultSecurity.CurrentUser));
                    if (rating != null) 
                    {
                        return true;                
                    }
                }
                return false;
            }
        }

        public Guid PageId { get; set; }

        protected IUser CurrentUser
        {
            // The user is cached for the life of this control, but a null result is not cached, so
            // an anonymous request asks DefaultSecurity again on each read.
            get
            {
                if (_currentUser != null)
                    return _currentUser;
                _currentUser = DefaultSecurity.CurrentUser;
                return _currentUser;
            }
        }

       protected void Page_Load(object sender, EventArgs e)
        {
            this.Page.RegisterClientScriptFile("jquery.raty.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.raty.js"));
            this.Page.RegisterClientScriptFile("jquery.reviewcomment.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.reviewcomment.js"));
            this.Page.RegisterStyleSheetFile("AddReview.css", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Styles/AddReview.css"));
          
            this.PageId = CurrentPage.PageGuid;
            // An anonymous visitor has no current user; GetUserProfile gives it the empty profile
            // (ID 0), which the review script reads as "may not rate".
            var currentUser = DefaultSecurity.CurrentUser;

            // set client object
            var userProfile = currentUser.GetUserProfile().ToSerializableString();
            var clientObject = "CommerceSite.CurrentUserProfile = JSON.parse('{0}');";
            var script = string.Format(CultureInfo.CurrentCulture, clientObject, EncodeJavaScriptString(userProfile));
            // CommerceSite is registered as an empty object before the block that assigns
            // CurrentUserProfile, because script blocks render in registration order and the
            // assignment needs the object to exist.
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CommerceSite", "CommerceSite = {};", true);
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CommerceSite.CurrentUserProfile", script, true);
        }

        private static string EncodeJavaScriptString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c < 0x20 || c > 0x7e || c == '\\' || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&')
                {
                    builder.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:x4}", (int)c);
                }
                else
                {
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }
    }
}
