<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MyOrders.OrdersHistory, EPiServer.Business.WineStore.UI" %>
<%@ Import Namespace="Mediachase.Commerce.Orders" %>
<asp:Repeater ID="OrderList" runat="server">
    <HeaderTemplate><table></HeaderTemplate>
    <ItemTemplate>
        <tr>
            <td><a href="<%# GetOrderDetailUrl((PurchaseOrder)Container.DataItem) %>"><%# Eval("TrackingNumber") %></a></td>
            <td><%# GetOrderDate((PurchaseOrder)Container.DataItem) %></td>
            <td><%# Eval("Status") %></td>
            <td><%# GetFormattedTotal((PurchaseOrder)Container.DataItem) %></td>
        </tr>
    </ItemTemplate>
    <FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<asp:PlaceHolder ID="NoOrdersView" runat="server">You have no orders.</asp:PlaceHolder>
