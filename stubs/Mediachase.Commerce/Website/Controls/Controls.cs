// Stand-in for the commerce host library (Mediachase.Commerce.Website.Controls): store web controls.
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Mediachase.Commerce.Website.Controls
{
    /// <summary>
    /// A radio button grouped by GroupName across naming containers (e.g. the items of a list): its input's
    /// name is the GroupName itself, its value its UniqueID, so one choice is posted for the whole page.
    /// </summary>
    public class GlobalRadioButton : RadioButton
    {
        private string PostedName
        {
            get { return string.IsNullOrEmpty(GroupName) ? UniqueID : GroupName; }
        }

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            var wasChecked = Checked;
            Checked = postCollection != null && string.Equals(postCollection[PostedName], UniqueID, StringComparison.Ordinal);
            return Checked && !wasChecked;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            var text = Text;
            var label = string.IsNullOrEmpty(text) ? null : "<label for=\"" + ClientID + "\">" + text + "</label>";
            var hasSpan = !string.IsNullOrEmpty(CssClass) || !string.IsNullOrEmpty(ToolTip);
            if (hasSpan)
            {
                if (!string.IsNullOrEmpty(CssClass)) writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
                if (!string.IsNullOrEmpty(ToolTip)) writer.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
            }
            if (label != null && TextAlign == TextAlign.Left) writer.Write(label);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "radio");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, PostedName);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, UniqueID);
            if (Checked) writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
            if (!Enabled) writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            if (AutoPostBack && Page != null)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, Page.ClientScript.GetPostBackEventReference(this, string.Empty));
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
            if (label != null && TextAlign != TextAlign.Left) writer.Write(label);
            if (hasSpan) writer.RenderEndTag();
        }
    }

    /// <summary>An image of a catalog item.</summary>
    public class MetaImage : Image
    {
    }
}
