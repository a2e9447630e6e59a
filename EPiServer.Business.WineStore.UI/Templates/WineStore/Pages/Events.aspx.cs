using System;
using EPiServer.Business.Commerce.Extensions;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    /// <summary>
    /// Class Events.
    /// </summary>
    public partial class Events : System.Web.UI.Page
    {
        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
