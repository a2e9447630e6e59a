/*
 * Holds the AccountInfo and ProfileTab child controls for the profile view; its load handler does
 * nothing.
 */
using System;
using Mediachase.Commerce.Orders;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MyPage
{
    public class Profile : ControlBase
    {
        protected AccountInfo AccountInfo;

        protected ProfileTab ProfileTab;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
