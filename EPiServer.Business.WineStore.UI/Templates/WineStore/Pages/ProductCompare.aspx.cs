/*
 * Product comparison page that adds the comparison stylesheet on load; the comparison itself is
 * done by the WineCompareModule control.
 */
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.Commerce;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    public partial class ProductCompare : EPiServer.Business.Commerce.PageBase
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Registers Compare.css under the key "Compare.css", resolved by site settings.
            Page.RegisterStyleSheetFile("Compare.css",
                UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Styles/Compare.css"));
        }
    }
}
