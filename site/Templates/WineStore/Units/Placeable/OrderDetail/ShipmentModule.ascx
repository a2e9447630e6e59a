<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail.ShipmentModule, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="OrderAddressModule" Src="~/Templates/WineStore/Units/Placeable/OrderDetail/OrderAddressModule.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="OrderItemList" Src="~/Templates/WineStore/Units/Placeable/OrderDetail/OrderItemList.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="SubTotalModule" Src="~/Templates/WineStore/Units/Placeable/OrderDetail/SubTotalModule.ascx" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="Mediachase.Commerce.Orders" %>
<%@ Import Namespace="EPiServer.Business.WineStore.Extensions" %>
<asp:Repeater ID="OrderShipments" runat="server">
    <ItemTemplate>
        <h3>Shipment: <%# ((Shipment)Container.DataItem).GetDisplayName() %></h3>
        <WineStore:OrderAddressModule runat="server" Address='<%# OrderFormController.GetShippingAddress((Shipment)Container.DataItem) %>' />
        <WineStore:OrderItemList runat="server"
            LineItems='<%# Shipment.GetShipmentLineItems((Shipment)Container.DataItem).ToArray() %>'
            SplitShipment='<%# (Shipment)Container.DataItem %>'
            BillingCurrency='<%# OrderForm.Parent == null ? string.Empty : OrderForm.Parent.BillingCurrency %>'
            IsMultiShipment='<%# OrderForm.Shipments.Count > 1 %>' />
        <WineStore:SubTotalModule runat="server"
            BillingCurrency='<%# OrderForm.Parent == null ? string.Empty : OrderForm.Parent.BillingCurrency %>'
            SubTotal='<%# OrderFormController.GetShipmentSubtotal((Shipment)Container.DataItem) %>'
            ShippingTotal='<%# CalculateShippingCost((Shipment)Container.DataItem) %>'
            Taxes='<%# OrderFormController.CalculateTaxes((Shipment)Container.DataItem) %>' />
    </ItemTemplate>
</asp:Repeater>
