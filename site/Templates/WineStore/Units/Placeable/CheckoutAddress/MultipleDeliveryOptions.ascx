<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.MultipleDeliveryOptions, EPiServer.Business.WineStore.UI" %>
<%@ Import Namespace="Mediachase.Commerce.Orders" %>
<asp:Repeater ID="LineItemList" runat="server">
    <HeaderTemplate><table class="dynamicForm"></HeaderTemplate>
    <ItemTemplate>
        <tr class="dynamicRow" data-product-id="<%# HttpUtility.HtmlAttributeEncode(((LineItem)Container.DataItem).CatalogEntryId) %>">
            <td><%# GetLineItemDisplayName((LineItem)Container.DataItem) %></td>
            <td><input type="text" class="quantity" size="3" value="<%# GetFormattedQuantity((LineItem)Container.DataItem) %>" /></td>
            <td>
                <asp:Repeater runat="server" DataSource='<%# Addresses %>'>
                    <HeaderTemplate><select class="address"></HeaderTemplate>
                    <ItemTemplate><option value="<%# Eval("AddressId") %>"><%# Eval("FirstName") %> <%# Eval("LastName") %>, <%# Eval("Line1") %>, <%# Eval("Town") %>, <%# Eval("CountryName") %></option></ItemTemplate>
                    <FooterTemplate></select></FooterTemplate>
                </asp:Repeater>
            </td>
            <td>
                <asp:Repeater runat="server" DataSource='<%# ShippingMethods %>'>
                    <HeaderTemplate><select class="shippingMethod"></HeaderTemplate>
                    <ItemTemplate><option value="<%# Eval("ShippingMethodId") %>"><%# Eval("DisplayName") %></option></ItemTemplate>
                    <FooterTemplate></select></FooterTemplate>
                </asp:Repeater>
            </td>
            <td><a href="#" class="addRow">Split</a> <a href="#" class="removeRow" style="display: none">Remove</a></td>
        </tr>
    </ItemTemplate>
    <FooterTemplate></table></FooterTemplate>
</asp:Repeater>
