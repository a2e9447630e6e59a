using System;
namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    /// <summary>
    /// ForumList
    /// </summary>
    public partial class ForumList : System.Web.UI.Page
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
