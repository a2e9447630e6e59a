// Stand-in for the commerce host library (Mediachase.Commerce.Website.BaseControls): base user controls of store templates.
using System;
using System.Collections;
using System.Web.UI;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Engine;
using Mediachase.Commerce.Website.Helpers;

namespace Mediachase.Commerce.Website.BaseControls
{
    public class BaseStoreUserControl : UserControl
    {
    }

    /// <summary>
    /// A catalog entry display template: gets the entry code through LoadContext ("Code"), loads the
    /// entry, and on load renders the page headers (title) for it.
    /// </summary>
    public class BaseEntryTemplate : BaseStoreUserControl, IContextUserControl
    {
        private Entry _entry;

        public string Code { get; set; }

        public Entry Entry
        {
            get
            {
                if (_entry == null && !string.IsNullOrEmpty(Code))
                {
                    _entry = CatalogContext.Current.GetCatalogEntry(Code, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.CatalogEntryFull));
                }
                return _entry;
            }
            set { _entry = value; }
        }

        public virtual void LoadContext(IDictionary context)
        {
            if (context != null && context.Contains("Code"))
            {
                Code = Convert.ToString(context["Code"]);
                _entry = null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RenderHeaders();
        }

        /// <summary>Sets the page title to the entry's display name.</summary>
        protected virtual void RenderHeaders()
        {
            if (Page != null && Page.Header != null && Entry != null)
            {
                Page.Title = StoreHelper.GetEntryDisplayName(Entry);
            }
        }
    }
}
