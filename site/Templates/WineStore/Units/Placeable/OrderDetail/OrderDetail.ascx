<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail.OrderDetail, EPiServer.Business.WineStore.UI" %>
<%@ Import Namespace="Mediachase.Commerce.Shared" %>
<%@ Register TagPrefix="WineStore" TagName="OrderInfo" Src="~/Templates/WineStore/Units/Placeable/OrderDetail/OrderInfo.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="OrderAddressModule" Src="~/Templates/WineStore/Units/Placeable/OrderDetail/OrderAddressModule.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="PaymentInformation" Src="~/Templates/WineStore/Units/Placeable/OrderDetail/PaymentInformation.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="ShipmentModule" Src="~/Templates/WineStore/Units/Placeable/OrderDetail/ShipmentModule.ascx" %>
<asp:Label ID="InvalidOrder" runat="server" Visible="false" Text="The order could not be found." />
<asp:PlaceHolder ID="OrderDetailContent" runat="server">
    <WineStore:OrderInfo ID="OrderInfo" runat="server" PurchaseOrder='<%# Order %>' BillingAddress='<%# OrderBillingAddress %>' />
    <h3>Billing address</h3>
    <WineStore:OrderAddressModule ID="BillingAddress" runat="server" Address='<%# OrderBillingAddress %>' />
    <WineStore:PaymentInformation ID="PaymentInformation" runat="server" OrderForm='<%# FirstOrderForm %>' />
    <WineStore:ShipmentModule ID="Shipment" runat="server" OrderForm='<%# FirstOrderForm %>' />
    Discount: <%# CurrencyFormatter.FormatCurrency(DiscountTotal, Order.BillingCurrency) %>
</asp:PlaceHolder>
