using System;
using EPiServer.Business.Commerce.Extensions;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    /// <summary>
    /// ForumDetail
    /// </summary>
    public partial class ForumDetail : System.Web.UI.Page
    {
        /// <summary>
        /// Page load
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Argument</param>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
