<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.ShoppingBasketHeader, EPiServer.Business.WineStore.UI" %>
<h1><asp:Literal ID="HeaderText" runat="server" /></h1>
<asp:HyperLink ID="UpdateBasketLink" runat="server" />
<asp:HyperLink ID="GotoCheckoutLink" runat="server" />
