/*
 * Resolves a friendly link for a page chosen by a PageReference property on the start page,
 * falling back to the start page's own link whenever that property cannot supply one.
 */
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Core;

namespace EPiServer.Business.WineStore.Helpers
{
    public static class PageHelper
    {
        public static string GetPageLinkValueFromStartPage(string propertyName)
        {
            PageData startpage = DataFactory.Instance.GetPage(PageReference.StartPage);
            if (startpage == null)
            {
                return PageReference.StartPage.GetFriendlyPageLink();
            }

            string result = string.Empty;

            PropertyData property = startpage.Property[propertyName];
            // The start page link is returned instead when the property is missing, null or not a
            // PageReference, or when it yields an empty link.
            if (property != null && !property.IsNull && property.PropertyValueType == typeof(PageReference))
            {
                PageReference pageLink = property.Value as PageReference;
                if (pageLink != null)
                {
                    result = pageLink.GetFriendlyPageLink();
                }
            }

            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            return PageReference.StartPage.GetFriendlyPageLink();
        }
    }
}
