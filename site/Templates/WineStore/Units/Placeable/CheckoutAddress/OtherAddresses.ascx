<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.OtherAddresses, EPiServer.Business.WineStore.UI" %>
<ul class="addressList">
<asp:Repeater ID="AddressList" runat="server">
    <ItemTemplate>
        <li><label><input type="radio" name="<%# AddressType %>Address" value="<%# Eval("AddressId") %>" /> <%# Eval("FirstName") %> <%# Eval("LastName") %>, <%# Eval("Line1") %>, <%# Eval("PostalCode") %> <%# Eval("Town") %>, <%# Eval("CountryName") %></label></li>
    </ItemTemplate>
</asp:Repeater>
</ul>
