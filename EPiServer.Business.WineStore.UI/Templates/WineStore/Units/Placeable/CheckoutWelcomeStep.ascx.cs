using System;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// First checkout step for anonymous shoppers: log in, create an account or go on as a guest.
    /// Going on as a guest is done by the checkout script, which shows the address step.
    /// </summary>
    public partial class CheckoutWelcomeStep : CheckoutControlBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Signed-in shoppers skip this step and start with their addresses.
            Visible = !IsAuthenticated;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Visible)
            {
                return;
            }

            // The login link carries the checkout page as its return address.
            LoginLink.NavigateUrl = LoginUrl;
            CreateAccountLink.NavigateUrl = CreateAccountURL;
        }
    }
}
