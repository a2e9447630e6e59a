<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutConfirmationStep, EPiServer.Business.WineStore.UI" %>
<div class="checkoutConfirmationStep" style="display: none">
    <h2>Order confirmation</h2>
    Thank you for your order <span data-field="OrderNumber"></span>. A confirmation has been sent to <span data-field="EmailAddress"></span>.<br />
    <asp:HyperLink ID="ContinueShoppingLink" runat="server" Text="Continue shopping" />
    <asp:HyperLink ID="MyOrdersLink" runat="server" Text="My orders" />
</div>
