/*
 * Standard content page whose heading is the "Heading" property, or the page name when that
 * property is unset or not a string.
 */
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.Commerce;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    public partial class Standard : EPiServer.Business.Commerce.PageBase
    {
        protected string Heading
        {
            get
            {
                return CurrentPage["Heading"] as string ?? CurrentPage.PageName;
            }
        }
    }
}
