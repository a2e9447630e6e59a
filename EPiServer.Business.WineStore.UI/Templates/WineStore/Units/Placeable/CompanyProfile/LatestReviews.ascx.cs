/*
 * Supplies the address of the recent reviews service to the corporate page's latest-reviews
 * markup, and registers the script that loads the reviews on page load.
 */
using System;
using EPiServer.Business.Commerce.Extensions;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile
{
    /// <summary>
    ///  This user control is for displaying latest reviews on Corporate page
    /// </summary>
    public class LatestReviews : ControlBase
    {
        protected string CompanyProfileReviewsServiceUrl
        {
            get { return UriSupport.ResolveUrlBySettings("~/Services/RecentReviewsService.svc/"); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterClientScriptFile("jquery.companylatestreviews.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.companylatestreviews.js"));
        }
    }
}
