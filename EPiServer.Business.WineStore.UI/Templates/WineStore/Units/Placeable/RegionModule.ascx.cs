/*
 * Region (catalog node) panel with a client-side comment feature. Page_Load registers the
 * template, JSON and comment scripts. It also emits two script blocks: one creates a global
 * WineStore object, the other sets WineStore.CurrentUserProfile by JSON-parsing the current user's
 * serialized profile. Before the profile text goes inside a single-quoted JavaScript literal,
 * EncodeJsStringContent escapes it. The region is chosen by setting RegionCatalogNodeId, which
 * removes a catalog cache entry and loads the node with its item attributes. The name,
 * description, images and id getters then read from that node. They return empty, -1 or null until
 * a node is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer;
using EPiServer.PlugIn;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Website.Controls;
using Mediachase.Commerce.Website.Helpers;
using EPiServer.Common.Settings;
using EPiServer.Business.Commerce.Services;
using EPiServer.Business.Commerce;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Common.Security;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// This defines the codebehind class for the Region Module control.
    /// </summary>
    public class RegionModule : ControlBase
    {
        #region Private fields
        /// <summary>
        /// Set only by the RegionCatalogNodeId setter. Every region getter and OnPreRender depend
        /// on it.
        /// </summary>
        private Mediachase.Commerce.Catalog.Objects.CatalogNode _currentCatalogNode = null;
        /// <summary>
        /// Lazily filled by CurrentUser on first access.
        /// </summary>
        private IUser _currentUser = null;

        #endregion

        #region Controls
        /// <summary>
        /// The primary image of the region.
        /// </summary>
        protected MetaImage PrimaryImage;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is region.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is region; otherwise, <c>false</c>.
        /// </value>
        public bool IsRegion { get; set; }
        #endregion

        #region Protected methods
        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Registering clientscript

            // The first argument is the registration key, so another control registering the same
            // key does not add the script twice.
            Page.RegisterClientScriptFile("jquery.tmpl.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.tmpl.min.js"));
            Page.RegisterClientScriptFile("jquery.json2.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/json2.js"));
            Page.RegisterClientScriptFile("jquery.commentlist.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.regioncomment.js"));

            // Set current user as js object "WineStore.CurrentUserProfile"
            IUser currentUser = DefaultSecurity.CurrentUser;

            // The profile is turned into a string, which becomes the JSON text that the browser
            // parses.
            string currUserProfile = currentUser.GetUserProfile().ToSerializableString();

            // The {0} slot sits inside single quotes, so the inserted text must not break out of
            // that literal.
            string currUserProfileTemplate = "WineStore.CurrentUserProfile = JSON.parse('{0}');";

            string currUserProfileScript = string.Format(CultureInfo.CurrentCulture, currUserProfileTemplate, EncodeJsStringContent(currUserProfile));

            // This block is registered before the profile block, and blocks are emitted in
            // registration order. That way WineStore exists when CurrentUserProfile is assigned on
            // it.
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "WineStore", "WineStore = {};", true);
            // Uses a key separate from the namespace block, so both blocks are emitted.
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "WineStore.CurrentUserProfile", currUserProfileScript, true);

            #endregion
        }

        /// <summary>
        /// Encodes a value for use inside a quoted JavaScript string literal.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>The encoded value.</returns>
        private static string EncodeJsStringContent(string value)
        {
            // Null and empty input both give an empty literal content.
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // The capacity is only a starting size. Escaped characters grow the output up to six
            // times the input length.
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                // Only ASCII letters, digits and the space pass through unchanged.
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == ' ')
                {
                    sb.Append(c);
                }
                else
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:x4}", (int)c);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Sets the region name as ToolTip of the primary image; not encoded, since the image
        /// encodes its attributes when it renders.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Runs in OnPreRender, after the node has had the whole load phase to be set. No node
            // gives an empty tooltip.
            this.PrimaryImage.ToolTip = _currentCatalogNode == null ? string.Empty : StoreHelper.GetNodeDisplayName(_currentCatalogNode);
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// Gets the current catalog node id.
        /// </summary>
        /// <value>The current catalog node id.</value>
        protected int CatalogNodeId
        {
            get
            {
                if (_currentCatalogNode != null)
                {
                    return _currentCatalogNode.CatalogNodeId;
                }
                // -1 stands for no region set. This getter returns the same value as
                // RegionCatalogNodeId.
                return -1;
            }
        }

        /// <summary>
        /// Gets or sets the region catalog node id.
        /// </summary>
        /// <value>The region catalog node id.</value>
        /// <remarks>
        /// Wine Store uses Catalog Node as a region.
        /// </remarks>
        public int RegionCatalogNodeId
        {
            get
            {
                if (_currentCatalogNode == null)
                {
                    return -1;
                }
                return _currentCatalogNode.CatalogNodeId;
            }
            set
            {
                // Only item attributes are requested, which is all the description, name and
                // images getters read.
                CatalogNodeResponseGroup responseGroup = new CatalogNodeResponseGroup(CatalogNodeResponseGroup.ResponseGroup.ItemAttributes);

                // The key is built from the same three parts every time: a fixed prefix, the
                // response group's key and the id. For example, id 12 always produces the same key
                // for this response group.
                string key = CatalogCache.CreateCacheKey(new string[] {"catalognode-objects-id", responseGroup.CacheKey, value.ToString()});
                // The cached entry under that key is removed before the node is fetched.
                CatalogCache.Remove(key);

                // The fetched node replaces any earlier one, so setting a new id switches every
                // getter to the new region.
                this._currentCatalogNode = CatalogContext.Current.GetCatalogNode(value, responseGroup);
            }
        }

        /// <summary>
        /// Gets the catalog filter URL.
        /// </summary>
        /// <value>The catalog filter URL.</value>
        protected string CatalogFilterUrl
        {
            get
            {
                // The filter URL points at the current page's parent page. Without a parent it is
                // empty.
                var parentPage = BreadcrumbsFactory.GetParentPage(CurrentPage);

                if (parentPage != null)
                {
                    return parentPage.LinkURL;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the current user.
        /// </summary>
        /// <value>The current user.</value>
        protected IUser CurrentUser
        {
            get
            {
                if (this._currentUser != null)
                {
                    return this._currentUser;
                }

                // The user is looked up once per control instance and then reused.
                this._currentUser = DefaultSecurity.CurrentUser;

                return this._currentUser;
            }
        }

        /// <summary>
        /// Gets or sets the type of the entity.
        /// </summary>
        /// <value>The type of the entity.</value>
        public CommentEntityType EntityType { get; set; }

        /// <summary>
        /// Gets the region description.
        /// </summary>
        /// <value>The region description.</value>
        protected string RegionDescription 
        {
            get
            {
                if (_currentCatalogNode == null)
                {
                    return string.Empty;
                }

                // The Description attribute is returned through ToString, with no encoding
                // applied.
                return _currentCatalogNode.ItemAttributes["Description"].ToString();
            }
        }

        /// <summary>
        /// Gets the name of the region.
        /// </summary>
        /// <value>The HTML-encoded name of the region.</value>
        protected string RegionName 
        {
            get
            {
                if (_currentCatalogNode == null)
                {
                    return string.Empty;
                }

                // The name is HTML-encoded here. OnPreRender passes the raw name to the image
                // tooltip instead.
                return StoreHelper.GetNodeDisplayName(_currentCatalogNode).ToHtmlEncoded();
            }
        }

        /// <summary>
        /// Gets the service URL.
        /// </summary>
        /// <value>The service URL.</value>
        protected string ServiceUrl
        {
            get
            {
                // Uses the control's ResolveUrl, not UriSupport.ResolveUrlBySettings as the other
                // service URLs do.
                return this.ResolveUrl("~/Services/RegionComment.svc/");
            }
        }


        /// <summary>
        /// Gets the region images.
        /// </summary>
        /// <value>The region images.</value>
        protected Images RegionImages
        {
            get
            {
                if (_currentCatalogNode == null)
                {
                    return null;
                }
                // Null when no region is set, so markup binding to it must allow for no images.
                return _currentCatalogNode.ItemAttributes.Images;
            }
        }
        #endregion
    }
}
