using System;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Core;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Last checkout step. The order number and e-mail address of the placed order are filled in
    /// by the checkout script from the result of PaymentMethodList; the control adds the links to
    /// go on from there.
    /// </summary>
    public partial class CheckoutConfirmationStep : CheckoutControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ContinueShoppingLink.NavigateUrl = PageReference.StartPage.GetFriendlyPageLink();

            // Only a signed-in shopper has an order list to look the order up in.
            MyOrdersLink.Visible = IsAuthenticated;
            if (IsAuthenticated)
            {
                MyOrdersLink.NavigateUrl = GetPageLinkValueFromStartPage("MyOrderPage");
            }
        }
    }
}
