<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.BasketSummary, EPiServer.Business.WineStore.UI" %>
<table>
    <tr><td>Subtotal</td><td><asp:Literal ID="SubTotal" runat="server" /></td></tr>
    <tr><td>Discount</td><td><asp:Literal ID="Discount" runat="server" /></td></tr>
    <tr><td>Total</td><td><asp:Literal ID="Total" runat="server" /></td></tr>
</table>
