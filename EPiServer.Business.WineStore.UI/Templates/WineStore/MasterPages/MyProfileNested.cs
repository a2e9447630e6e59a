/*
 * Nested master page pairing the profile side menu with a main content placeholder; its load
 * handler is empty.
 */
namespace EPiServer.Business.WineStore.UI.Templates.WineStore.MasterPages
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile;

    public class MyProfileNested : System.Web.UI.MasterPage
    {
        protected SideMenuControl SideMenuControl;
        protected ContentPlaceHolder MainContentArea;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
