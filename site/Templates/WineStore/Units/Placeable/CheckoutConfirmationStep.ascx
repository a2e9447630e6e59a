<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutConfirmationStep, EPiServer.Business.WineStore.UI" %>
<h2>Order confirmation</h2>
<asp:HyperLink ID="ContinueShoppingLink" runat="server" Text="Continue shopping" />
<asp:HyperLink ID="MyOrdersLink" runat="server" Text="My orders" />
