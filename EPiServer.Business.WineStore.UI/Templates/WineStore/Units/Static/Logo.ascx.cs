/*
 * Sets the header logo on every load: a link to the start page, the image from LogoUrl on the
 * current page or else on the start page, and translated title text.
 */
using System;
using EPiServer.Core;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class Logo : ControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Logotype.NavigateUrl = StartPageData.LinkURL;

            Logotype.ImageUrl = CurrentPage["LogoUrl"] as string ?? StartPageData["LogoUrl"] as string ?? string.Empty;
            
            Logotype.ToolTip = Translate("/WineStore/Navigation/StartPageLinkTitle");
            Logotype.Text = Translate("/WineStore/Navigation/StartPageLinkTitle");
        }
    }
}
