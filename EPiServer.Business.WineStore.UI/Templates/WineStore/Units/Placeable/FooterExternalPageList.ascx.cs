/*
 * Footer links whose targets are read from properties on the start page and whose titles come from
 * language resources. The markup calls GetExternalLink with a property name, and "#" is used when
 * the start page has no value for it. GetExternalLinkTitle builds a resource key from a link name,
 * so "Blog" reads "/WineStore/Home/ExternalLink/Blog".
 */
using System.Collections.Generic;
using EPiServer.Core;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// This defines the code-behind class for the Footer External Page List control.
    /// </summary>
    /// <remarks>
    /// The title and link of the External Page List is set in the StartPageData of the WineStore solution.
    /// </remarks>
    public class FooterExternalPageList : ControlBase
    {
        #region Properties
        /// <summary>
        /// Gets the external link.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        protected string GetExternalLink(string propertyName)
        {
            object link = StartPageData[propertyName];
            if (link != null)
            {
                // Any stored value is turned into text with ToString, so non-string property
                // values also produce a link.
                return link.ToString();
            }

            return "#";
        }

        /// <summary>
        /// Gets the title of the link.
        /// </summary>
        /// <param name="linkName"></param>
        protected string GetExternalLinkTitle(string linkName)
        {
            return EPiServer.Core.LanguageManager.Instance.Translate(string.Format("/WineStore/Home/ExternalLink/{0}", linkName));
        }
        #endregion
    }
}
