<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail.PaymentInformation, EPiServer.Business.WineStore.UI" %>
<h3><%= Header %></h3>
<asp:Repeater ID="Payments" runat="server">
    <HeaderTemplate><ul></HeaderTemplate>
    <ItemTemplate><li><%# Eval("PaymentMethodName") %>: <%# Eval("Amount", "{0:0.00}") %></li></ItemTemplate>
    <FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
