/*
 * Fills the footer. For each child of the container page named by FooterContainerPageLink on the
 * current page or the start page, it loads a FooterPageList bound to that child, then it always
 * adds one FooterExternalPageList last.
 */
using System;
using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable;
using EPiServer.Core;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class NavigatorBlock : ControlBase
    {

        #region Constants


        private const string FooterContainerPageProperty = "FooterContainerPageLink";
        private const string FooterContainerPageExternalProperty = "FooterContainerPageExternalLink";

        #endregion
        /// <summary>
        /// Runs on every request, postbacks included, because controls added with LoadControl are
        /// not kept between requests and must be created again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageReference container = CurrentPage[FooterContainerPageProperty] as PageReference ?? StartPageData[FooterContainerPageProperty] as PageReference;

            if (container != null && !PageReference.IsNullOrEmpty(container))
            {
                foreach (PageData page in EPiServer.DataFactory.Instance.GetChildren(container))
                {

                    var ctrl = (FooterPageList)LoadControl("~/Templates/WineStore/Units/Placeable/FooterPageList.ascx");
                    ctrl.ContainerPageLink = page.PageLink;

                    // Lists are added in the container's child order.
                    FooterContainer.Controls.Add(ctrl);
                }
            }

            #region Handling For External Link
            var externalLink = (FooterExternalPageList)LoadControl("~/Templates/WineStore/Units/Placeable/FooterExternalPageList.ascx");
            FooterContainer.Controls.Add(externalLink);
            #endregion

        }
    }
}
