/*
 * Admin console tab for the gift card payment method. It implements the context and save
 * interfaces with empty bodies, so loading or saving the tab reads and stores nothing.
 */
using System.Collections;
using System.Web.UI.WebControls;
using Mediachase.Commerce.Orders;
using Mediachase.Web.Console.BaseClasses;
using Mediachase.Web.Console.Interfaces;
using Mediachase.Web.UI.Web;
using Mediachase.Web.Util;

namespace EPiServer.Business.WineStore.Payment.GiftCard
{
    public partial class EditTab : CoreBaseUserControl, IAdminContextControl, IAdminTabControl, IDynamicParamControl
    {
        public void LoadContext(IDictionary context)
        {

        } // LoadContext

        public void SaveChanges(IDictionary context)
        {
        } // SaveChanges
    }
}
