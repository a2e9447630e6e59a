/*
 * Footer list showing the children of a container page chosen by the editor, under a heading.
 * ContainerPageLink must be set before the load stage, because OnLoad hands it to the PageList and
 * binds. Heading can be set explicitly. If it isn't, it is taken from the container page's Heading
 * property, or its name when that property is missing, and the result is cached in the heading
 * field.
 */
using System;
using EPiServer;
using EPiServer.Core;
using EPiServer.PlugIn;

using EPiServer.Web.WebControls;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// This defines the code behind class for the Footer PageList control.
    /// </summary>
    /// <remarks>
    /// The PageList control lists pages within current page tree. Editorial set the container page
    /// in the page tree to include. PageList class will enumerate the container's immediate
    /// children for list items.
    /// </remarks>
    public class FooterPageList : ControlBase
    {
        /// <summary>
        /// Property read on the container page when no explicit heading was set.
        /// </summary>
        private const string HeadingPropertyName = "Heading";

        /// <summary>
        /// The page list that shows the children of the container page.
        /// </summary>
        protected PageList EpiPageList;

        /// <summary>
        /// Null means neither set nor yet computed. An explicit value or a computed one is returned
        /// as is from then on.
        /// </summary>
        private string heading;

        #region Properties
        /// <summary>
        /// Gets and sets the heading Property.
        /// </summary>
        /// <value>The heading.</value>
        public string Heading
        {
            get
            {
                if (this.heading != null)
                {
                    return this.heading;
                }

                // The null check comes first so IsNullOrEmpty is never asked to judge a missing
                // reference.
                if (ContainerPageLink != null && PageReference.IsNullOrEmpty(ContainerPageLink) == false)
                {
                    PageData data = GetPage(ContainerPageLink);

                    // Assigns and returns in one step, so later reads skip GetPage.
                    return (this.heading = (data[HeadingPropertyName] as string) ?? data.PageName);
                }

                // The empty result is not cached, so a container link set later still produces a
                // heading.
                return string.Empty;
            }

            set
            {
                this.heading = value;
            }
        }

        /// <summary>
        /// Gets or sets the link to the container page.
        /// </summary>
        /// <value>The container page link.</value>
        /// <remarks>The children of this page are listed.</remarks>
        public PageReference ContainerPageLink{ get; set; }
        #endregion
 
        /// <summary>
        /// Raises the <see cref="E:Load"/> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        /// <remarks>
        /// <para>This methods perform control binding for the initial page request.</para>
        /// </remarks>
        protected override void OnLoad(EventArgs e)
        {
            // Binding happens only on the first request. On postbacks the list is neither
            // re-pointed nor rebound.
            if (IsPostBack)
            {
                return;
            }

            // PageLink has to be assigned before DataBind, because the binding enumerates that
            // page's children.
            EpiPageList.PageLink = ContainerPageLink;
            EpiPageList.DataBind();
        }
    }
}
