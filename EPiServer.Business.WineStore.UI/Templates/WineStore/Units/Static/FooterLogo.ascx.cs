/*
 * Shows the footer logo as an image link to the start page, only when a logo path is found and
 * only on the first load.
 */
using System;
using EPiServer.Configuration;
using EPiServer.Core;
namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
	public partial class FooterLogo : ControlBase
	{
	    #region Constants

	    private const string LogoImageProperty = "FooterLogoImage";

	    #endregion


        protected string FooterLogoImage
        {
            get
            {
                // Falls back only on null: an empty string set on the current page stops the
                // chain, and OnLoad then leaves the logo hidden.
                return CurrentPage[LogoImageProperty] as string ?? StartPageData[LogoImageProperty] as string ?? string.Empty;
            }
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (IsPostBack) return;

            if (string.IsNullOrEmpty(FooterLogoImage))
                return;

            LogoImageLink.Visible = true;
            // An empty start page reference leaves the link with no target.
            LogoImageLink.NavigateUrl = !PageReference.IsNullOrEmpty(PageReference.StartPage) ? EPiServer.DataFactory.Instance.GetPage(PageReference.StartPage).LinkURL : string.Empty;
            LogoImageLink.ImageUrl = FooterLogoImage;
            LogoImageLink.ToolTip = Settings.Instance.SiteDisplayName;
        }
	}
}
