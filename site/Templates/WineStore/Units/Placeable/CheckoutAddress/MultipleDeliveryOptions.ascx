<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.MultipleDeliveryOptions, EPiServer.Business.WineStore.UI" %>
<%@ Import Namespace="Mediachase.Commerce.Orders" %>
<asp:Repeater ID="LineItemList" runat="server">
    <HeaderTemplate><table></HeaderTemplate>
    <ItemTemplate>
        <tr>
            <td><%# GetLineItemDisplayName((LineItem)Container.DataItem) %></td>
            <td><%# GetFormattedQuantity((LineItem)Container.DataItem) %></td>
            <td>
                <asp:Repeater runat="server" DataSource='<%# Addresses %>'>
                    <HeaderTemplate><select></HeaderTemplate>
                    <ItemTemplate><option value="<%# Eval("AddressId") %>"><%# Eval("FirstName") %> <%# Eval("LastName") %>, <%# Eval("Line1") %>, <%# Eval("Town") %>, <%# Eval("CountryName") %></option></ItemTemplate>
                    <FooterTemplate></select></FooterTemplate>
                </asp:Repeater>
            </td>
            <td>
                <asp:Repeater runat="server" DataSource='<%# ShippingMethods %>'>
                    <HeaderTemplate><select></HeaderTemplate>
                    <ItemTemplate><option value="<%# Eval("ShippingMethodId") %>"><%# Eval("DisplayName") %></option></ItemTemplate>
                    <FooterTemplate></select></FooterTemplate>
                </asp:Repeater>
            </td>
        </tr>
    </ItemTemplate>
    <FooterTemplate></table></FooterTemplate>
</asp:Repeater>
