<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail.OrderItemList, EPiServer.Business.WineStore.UI" %>
<%@ Import Namespace="Mediachase.Commerce.Orders" %>
<asp:Repeater ID="OrderShipment" runat="server">
    <HeaderTemplate><table></HeaderTemplate>
    <ItemTemplate>
        <tr>
            <td><%# GetLineItemDisplayName((LineItem)Container.DataItem) %></td>
            <td><%# GetFormattedQuantity((LineItem)Container.DataItem) %></td>
            <td><%# GetFormattedPrice((LineItem)Container.DataItem) %></td>
            <td><%# GetFormattedDiscount((LineItem)Container.DataItem) %></td>
            <td><%# GetFormattedTotal((LineItem)Container.DataItem) %></td>
        </tr>
    </ItemTemplate>
    <FooterTemplate></table></FooterTemplate>
</asp:Repeater>
