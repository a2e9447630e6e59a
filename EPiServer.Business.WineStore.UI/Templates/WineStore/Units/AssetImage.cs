using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using EPiServer.Business.WineStore.Controllers;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using EPiServer.Core;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units
{
    /// <summary>
    /// Presents an image for the catalog entry.
    /// </summary>
    public class AssetImage : Image
    {
        private string _entryCode;
        private Entry _entry;

        /// <summary>
        /// Gets or sets the group of the asset to be displayed.
        /// </summary>
        /// <value>The group of the asset to be displayed.</value>
        [DefaultValue(AssetGroup.SmallAssetGroup)]
        public AssetGroup AssetGroup 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Determines whether random image should be displayed.
        /// </summary>
        /// <value><c>true</c> if random image is displayed; otherwise, <c>false</c>.</value>
        [DefaultValue(true)]
        public bool RandomDisplay 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Gets or sets the data source to build image from. 
        /// </summary>
        /// <value>The data source.</value>
        public ItemAsset[] DataSource
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the entry.
        /// </summary>
        /// <value>The asset data.</value>
        public Entry Entry
        {
            get
            {
                return _entry;
            }

            set
            {
                this._entry = value;

                // When the entry holds no assets, they are fetched again from the catalog by the
                // entry's ID.
                if (this._entry.Assets == null)
                {
                    this.DataSource = CatalogContext.Current.GetCatalogEntry(this._entry.ID, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Assets)).Assets;
                }
                else
                {
                    this.DataSource = this._entry.Assets;
                }

                // The entry ID then also serves as the code for the alt text.
                _entryCode = this._entry.ID;
            }
        }

        /// <summary>
        /// Gets or sets entry code to display.
        /// </summary>
        /// <value>The entry code.</value>
        public string EntryCode
        {
            get
            {
                return _entryCode;
            }
            set
            {
                _entryCode = value;
                // Setting the code fetches the entry; when none is found, the code is kept but the
                // old entry and data source stay.
                var entry = CatalogContext.Current.GetCatalogEntry(this._entryCode, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.Assets));
                if (entry != null)
                {
                    this.DataSource = entry.Assets;
                    this._entry = entry;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetImage"/> class.
        /// </summary>
        public AssetImage()
            : base()
        {
            // Applies every DefaultValue attribute at construction, so the thumbnail group and
            // random display are real starting values and not only designer hints.
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
            {
                var attrib = (DefaultValueAttribute)property.Attributes[typeof(DefaultValueAttribute)];
                if (attrib != null)
                {
                    property.SetValue(this, attrib.Value);
                }
            }

        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.DataBinding"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);

            // The image URL is set only on data binding, so without a DataBind call the URL stays
            // unset.
            this.ImageUrl = new AssetController(this.DataSource).GetFullPath(this.AssetGroup, this.RandomDisplay);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.PreRender"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (string.IsNullOrEmpty(this.AlternateText))
            {
                // Alt text falls back to the entry code, then to a translated generic text.
                this.AlternateText = _entryCode ?? LanguageManager.Instance.Translate("/WineStore/Product/Image");
            }
        }
    }
}
