/*
 * Shows one basket line. The caller assigns LineItem and then calls DataBind, which runs the
 * normal binding first and only then points EntryLink at the entry's page.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Extensions;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Security;
using Mediachase.Commerce.Website;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public class BasketItem : ControlBase
    {
        private LineItem _lineItem;

        protected HyperLink EntryLink;

        public LineItem LineItem
        {
            get { return _lineItem; }
            set { _lineItem = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public override void DataBind()
        {
            base.DataBind();

            // LineItem must already be assigned here, because BindFields reads it to build the
            // link.
            this.BindFields();
        }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
        }

        private void BindFields()
        {
            EntryLink.NavigateUrl = LineItem.GetEntryLink();
        }

        protected string GetLineItemDisplayName(LineItem item)
        {
            // Returns the item's name in the current language, HTML-encoded before it is written
            // into the markup.
            return item.GetDisplayNameOfCurrentLanguage(100).ToHtmlEncoded();
        }
    }
}
