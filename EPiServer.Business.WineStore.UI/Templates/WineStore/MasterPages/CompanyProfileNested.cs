/*
 * Nested master page with a left block and a main content placeholder; its load handler is empty.
 */
namespace EPiServer.Business.WineStore.UI.Templates.WineStore.MasterPages
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class CompanyProfileNested : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder LeftBlockArea;
        protected ContentPlaceHolder MainContentArea;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
