using System;
using EPiServer.Business.Commerce.Extensions;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MyPage
{
    /// <summary>
    /// The reviews tab of My Page. Rows are loaded in the browser by script from the review
    /// service (GetMyProfileReviews), not bound on the server.
    /// </summary>
    public partial class ProfileTab : ControlBase
    {
        protected string RecentReviewsServiceUrl
        {
            get { return UriSupport.ResolveUrlBySettings("~/Services/RecentReviewsService.svc/"); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterClientScriptFile("jquery.RecentReviews.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.RecentReviews.js"));
        }
    }
}
