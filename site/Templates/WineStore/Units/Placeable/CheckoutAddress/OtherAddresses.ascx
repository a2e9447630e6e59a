<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.OtherAddresses, EPiServer.Business.WineStore.UI" %>
<asp:Repeater ID="AddressList" runat="server">
    <HeaderTemplate><ul></HeaderTemplate>
    <ItemTemplate>
        <li><%# Eval("FirstName") %> <%# Eval("LastName") %>, <%# Eval("Line1") %>, <%# Eval("PostalCode") %> <%# Eval("Town") %>, <%# Eval("CountryName") %></li>
    </ItemTemplate>
    <FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
