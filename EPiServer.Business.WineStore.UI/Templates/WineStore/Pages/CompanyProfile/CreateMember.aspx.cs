/*
 * Page hosting the member account control for a new company member, with access handled by
 * CompanyAuthorizedPageBase.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.CompanyProfile
{
    public class CreateMember : CompanyAuthorizedPageBase
    {
        protected EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.MemberAccount MemberAccount;
    }
}
