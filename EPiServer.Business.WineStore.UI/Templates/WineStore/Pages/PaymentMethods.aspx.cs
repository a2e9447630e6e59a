using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mediachase.Commerce.Orders;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    public partial class PaymentMethods : EPiServer.Business.Commerce.PageBase
    {
    }
}
