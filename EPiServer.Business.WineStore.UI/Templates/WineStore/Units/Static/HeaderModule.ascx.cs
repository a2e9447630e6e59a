/*
 * Groups the header controls (logo, local store, header commands, basket and main menu); its load
 * handler does nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class HeaderModule : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
	}
}
